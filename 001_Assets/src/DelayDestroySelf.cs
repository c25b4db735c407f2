/*
 * Destroys its own GameObject through Main.DestroyImmediate1 once _mDelayTime seconds (2 by
 * default) have passed after Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 延时销毁自身
/// </summary>
public class DelayDestroySelf:MonoBehaviour 
{
	
	/// <summary>
	/// This is a public field, so each instance can set its own delay.
	/// </summary>
	public float _mDelayTime=2;
	
	void Start()
	{
		StartCoroutine(DelayDestroyObj(this.gameObject,_mDelayTime));
	}
	
	IEnumerator DelayDestroyObj(GameObject obj,float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		Main.DestroyImmediate1(obj, false);
	}
	
	void OnDestroy()
	{
		StopCoroutine("DelayDestroyObj");
	}
}
