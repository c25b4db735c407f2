/*
 * Holds handles to the box award panel's child objects, found by fixed paths under a given root.
 */
using UnityEngine;


public class BaoXiangAward
{
	public GameObject Root;
	public GameObject WaiKuang;
	public GameObject bkKuang;
	public GameObject txt_Title;
	public GameObject btn_Close;
	public GameObject JiangLi;
	public GameObject JiangLi1;
	public GameObject JiangLi2;
	public GameObject JiangLi3;
	public GameObject btn_LingQu;
	public GameObject txt_QueDing;

	/// <summary>
	/// Every path must exist under root, because a missing node makes Find return null and the
	/// following .gameObject access throw.
	/// </summary>
	public void Init(GameObject root)
	{
		Root = root;
		WaiKuang = Root.transform.Find("WaiKuang").gameObject;
		bkKuang = Root.transform.Find("WaiKuang/bkKuang").gameObject;
		txt_Title = Root.transform.Find("WaiKuang/txt_Title").gameObject;
		btn_Close = Root.transform.Find("btn_Close").gameObject;
		JiangLi = Root.transform.Find("JiangLi").gameObject;
		JiangLi1 = Root.transform.Find("JiangLi/JiangLi1").gameObject;
		JiangLi2 = Root.transform.Find("JiangLi/JiangLi2").gameObject;
		JiangLi3 = Root.transform.Find("JiangLi/JiangLi3").gameObject;
		btn_LingQu = Root.transform.Find("btn_LingQu").gameObject;
		txt_QueDing = Root.transform.Find("btn_LingQu/txt_QueDing").gameObject;
	}
}
