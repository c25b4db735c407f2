/*
 * Binds the SaoDang result prefab the same way. Init stores the root and resolves each child by
 * its path under it. SaoDangResultPanel reads the close button, the experience label and the three
 * JiangLi reward slots from these fields.
 */
using UnityEngine;

public class SaoDangResult
{
    public GameObject Root;
    public GameObject WaiKuang;
    public GameObject bkkuang;
    public GameObject txt_Title;

    public GameObject btn_Close;

    public GameObject Mid;

    public GameObject JiangLi;

    public GameObject JiangLi1;

    public GameObject JiangLi2;

    public GameObject JiangLi3;

    public GameObject txt_TelvarelYanZhi;

    public GameObject txt_TelvarelYan;

    public GameObject txt_SaoDangWanCheng;

    public GameObject txt_LeiJi;

    /// <summary>
    /// Must be called before any field is read. A child path missing from the prefab makes the
    /// .gameObject access on the null Transform throw.
    /// </summary>
    public void Init(GameObject root)
    {
        this.Root = root;
        this.WaiKuang = Root.transform.Find("WaiKuang").gameObject;

        this.txt_Title = Root.transform.Find("WaiKuang/txt_Title").gameObject;

        this.btn_Close = Root.transform.Find("btn_Close").gameObject;

        this.Mid = Root.transform.Find("Mid").gameObject;

        this.JiangLi = Root.transform.Find("Mid/JiangLi").gameObject;

        this.JiangLi1 = Root.transform.Find("Mid/JiangLi/JiangLi1").gameObject;

        this.JiangLi2 = Root.transform.Find("Mid/JiangLi/JiangLi2").gameObject;

        this.JiangLi3 = Root.transform.Find("Mid/JiangLi/JiangLi3").gameObject;

        this.txt_TelvarelYanZhi = Root.transform.Find("Mid/txt_TelvarelYanZhi").gameObject;

        this.txt_TelvarelYan = Root.transform.Find("Mid/txt_TelvarelYan").gameObject;

        this.txt_SaoDangWanCheng = Root.transform.Find("Mid/txt_SaoDangWanCheng").gameObject;

        this.txt_LeiJi = Root.transform.Find("Mid/txt_LeiJi").gameObject;
    }
}
