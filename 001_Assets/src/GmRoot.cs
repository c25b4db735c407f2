/*
 * Connects the optional "GM" and "ToolRoot" child objects to click handlers. Each handler opens
 * its tool panel and hides the main UI panel.
 */
using UnityEngine;
using Assets.Scripts.UI;

public class GmRoot : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        InitDebugTool();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Looks up each child by name directly under this object and skips any that is missing.
    /// Handlers are added with +=, so running this again would attach them twice.
    /// </summary>
    private void InitDebugTool()
    {
        Transform child = gameObject.transform.FindChild("GM");
        GameObject go = child != null ? child.gameObject : null;
        if (go != null)
        {
            UIEventListener.Get(go).onClick += OnClickGM;
        }
        child = gameObject.transform.FindChild("ToolRoot");
        go = child != null ? child.gameObject : null;
        if (go != null)
        {
            UIEventListener.Get(go).onClick += OnClickToolRootPanel;
        }
    }

    /// <summary>
    /// The main panel is hidden after the GM panel is shown, so both are never hidden together.
    /// </summary>
    void OnClickGM(GameObject go)
    {
        ViewManager.Ins.ShowView<GmRootPanel>();
        ViewManager.Ins.HideView<MainUIPanel>();
    }

    void OnClickToolRootPanel(GameObject go)
    {
        ViewManager.Ins.ShowView<ToolRootPanel>();
        ViewManager.Ins.HideView<MainUIPanel>();

    }
}
