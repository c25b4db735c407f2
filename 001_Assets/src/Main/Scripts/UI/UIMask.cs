/*
 * Gives each owner a child instantiated from the UI/UIMask resource and keeps all such children in
 * one static list, with only the most recently added active. Destroying an owner removes its child
 * and reactivates the new last entry: with three owners only the third mask shows, and destroying
 * it shows the second.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMask : MonoBehaviour {
    static List<GameObject> listMask = new List<GameObject>();

    void Awake()
    {
        GameObject gobj = Resources.Load("UI/UIMask") as GameObject;
        GameObject go = Instantiate(gobj) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.name = "UIMask";
        listMask.Add(go);
        CheckMaskList();
    }

    void CheckMaskList()
    {
        for (int i = 0; i < listMask.Count; ++i )
        {
            listMask[i].gameObject.SetActive(i == listMask.Count - 1);

        }
    }

    void OnDestroy()
    {
        // The child is found again by the name set in Awake.
        var child = transform.Find("UIMask");
        if(child != null)
        {
            listMask.Remove(child.gameObject);
            CheckMaskList();
        }
    }
}
