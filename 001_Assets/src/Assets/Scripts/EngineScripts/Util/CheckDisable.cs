using UnityEngine;

public class CheckDisable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Logs whenever this component or its GameObject becomes disabled.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("Disable");
    }
}
