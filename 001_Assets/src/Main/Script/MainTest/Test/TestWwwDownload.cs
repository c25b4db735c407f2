using UnityEngine;
using System.Collections;

public class TestWwwDownload : MonoBehaviour {
	
	private float progress;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public IEnumerator StartDownloadWithProgress()
	{
		string url = "http://203.0.113.10/res/clientVersions/Client_V2.0.0.apk";
		
		WWW myW=new WWW(url);
		// Progress is polled once per frame while loading. After completion it is set to exactly 1
		// and the finished WWW is yielded.
		while(!myW.isDone)
		{
			//  show progress
			//  range [0.0 - 1.0]
			progress=myW.progress;
			yield return null; 
		}
		progress=1.0f;
		
		yield return myW;
	}

    private void Destroy()
    {
    }
}
