/*
 * Deactivates its own GameObject once _mDelayTime seconds (2 by default) have passed after Start;
 * the object is hidden, not destroyed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 延迟隐藏自己
/// </summary>
public class DelayHideSelf : MonoBehaviour {
	
	public float _mDelayTime = 2;
	
	/// <summary>
	/// Start runs only once per component, so re-activating the object does not hide it again.
	/// </summary>
	void Start ()
	{
		StartCoroutine(DelayHideObj(this.gameObject,_mDelayTime));
	}
	
	IEnumerator DelayHideObj(GameObject obj,float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		this.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		StopCoroutine("DelayHideObj");
	}
}
