/*
 * Finds the broadcast background, its line object and its text label under a root by fixed child
 * paths, for BroadcastPanel to use.
 */
using UnityEngine;

public class Broadcast{

	public GameObject Root;
	public GameObject XiTongTiShiUp, WenZiXianS, txt_XiTongTiShi;


	public void Init(GameObject root)
	{
		Root = root;
		XiTongTiShiUp = Root.transform.Find("XiTongTiShiUp").gameObject;
		WenZiXianS = Root.transform.Find("XiTongTiShiUp/WenZiXianS").gameObject;
		txt_XiTongTiShi = Root.transform.Find("XiTongTiShiUp/txt_XiTongTiShi").gameObject;
	}
}
