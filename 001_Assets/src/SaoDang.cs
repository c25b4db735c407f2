/*
 * Binds the SaoDang panel prefab. Init takes the panel's root object, looks up each named child by
 * its path under that root, and stores the GameObjects in public fields that SaoDangPanel then
 * reads. The fields hold null until Init is called.
 */
using UnityEngine;
public class SaoDang
{
    public GameObject Root;
    public GameObject WaiKuang;
    public GameObject bkkuang;

    public GameObject txt_Title;

    public GameObject btn_Close;

    public GameObject MidLow;

    public GameObject SaoDangFu;

    public GameObject txt_SaoDanFuSL;

    public GameObject SaoDangFuIcon;

    public GameObject txt_NeLiangXH;

    public GameObject MidUp;

    public GameObject TextBox;

    public GameObject txt_CiShu;

    public GameObject btn_Add;

    public GameObject btn_minus;

    public GameObject txt_SaoDang;

    public GameObject txt_CiShu2;

    public GameObject btn_QueDing;

    public GameObject txt_QueDing;

    /// <summary>
    /// Each path is resolved with Transform.Find relative to Root. A path missing from the prefab
    /// yields a null Transform, and reading .gameObject from it throws, so Init stops at the first
    /// missing child.
    /// </summary>
    public void Init(GameObject root)
    {
        this.Root = root;

        // Each parent and each child is looked up by its own full path from Root, so the order of
        // these lookups does not matter.
        this.WaiKuang = Root.transform.Find("WaiKuang").gameObject;

        this.bkkuang = Root.transform.Find("WaiKuang/bkkuang").gameObject;

        this.txt_Title = Root.transform.Find("WaiKuang/txt_Title").gameObject;

        this.btn_Close = Root.transform.Find("btn_Close").gameObject;

        this.MidLow = Root.transform.Find("MidLow").gameObject;

        this.SaoDangFu = Root.transform.Find("MidLow/SaoDangFu").gameObject;

        this.txt_SaoDanFuSL = Root.transform.Find("MidLow/SaoDangFu/txt_SaoDanFuSL").gameObject;

        this.SaoDangFuIcon = Root.transform.Find("MidLow/SaoDangFu/SaoDangFuIcon").gameObject;

        this.txt_NeLiangXH = Root.transform.Find("MidLow/txt_NeLiangXH").gameObject;

        this.MidUp = Root.transform.Find("MidUp").gameObject;

        this.TextBox = Root.transform.Find("MidUp/TextBox").gameObject;

        this.txt_CiShu = Root.transform.Find("MidUp/txt_CiShu").gameObject;

        this.btn_Add = Root.transform.Find("MidUp/btn_Add").gameObject;

        this.btn_minus = Root.transform.Find("MidUp/btn_minus").gameObject;

        this.txt_SaoDang = Root.transform.Find("MidUp/txt_SaoDang").gameObject;

        this.txt_CiShu2 = Root.transform.Find("MidUp/txt_CiShu2").gameObject;

        this.btn_QueDing = Root.transform.Find("btn_QueDing").gameObject;

        this.txt_QueDing = Root.transform.Find("btn_QueDing/txt_QueDing").gameObject;
    }
}
