/*
 * Plays the attached Animation on press-down; a later click stops and disables it and resets the
 * object's scale to one.
 */
using UnityEngine;

public class ButtonAnimation : MonoBehaviour
{
	GameObject _mTestBtn;
	Animation _mMyAni;

	void Start ()
	{
		_mTestBtn = gameObject;
		_mMyAni = GetComponent<Animation> ();
		AddDelegate ();
	}
	#region add event
	void AddDelegate ()
	{
		UIEventListener.Get (_mTestBtn).onPress += PlayAni;
		UIEventListener.Get (_mTestBtn).onClick += TestAni;
	}
	#endregion
	void PlayAni (GameObject clickObj, bool isDown)
	{
		if (isDown == false)
			return;
		_mMyAni.enabled = true;
		_mMyAni.Play ();
	}
	void TestAni (GameObject clickObj)
	{
		// Unity's overloaded == reports a destroyed component as null, so the reset is skipped
		// after destruction.
		if (this == null)
			return;
		_mTestBtn.transform.localScale = Vector3.one;
		_mMyAni.Stop ();
		_mMyAni.enabled = false;
	}
}
