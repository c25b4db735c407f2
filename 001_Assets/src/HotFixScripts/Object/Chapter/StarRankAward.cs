/*
 * Holds references to the rank reward popup's frame, title, close button, three reward slots and
 * two text labels, resolved by fixed paths under the root passed to Init; Init must run before the
 * fields are read.
 */
using UnityEngine;

public class StarRankAward 
{
    public GameObject Root;
    public GameObject WaiKuang;
    public GameObject bkkuang;
    public GameObject txt_Title;
    public GameObject btn_Close;
    public GameObject JiangLi;
    public GameObject JiangLi1;
    public GameObject JiangLi2;
    public GameObject JiangLi3;
    public GameObject txt_ShuoMing2;
    public GameObject txt_ShuoMing1;
    /// <summary>
    /// A missing child makes Find return null and the following .gameObject throws, so the root's
    /// hierarchy must contain every path below.
    /// </summary>
    public void Init(GameObject root) {
        Root = root;
 WaiKuang= Root.transform.Find("WaiKuang").gameObject;
 bkkuang= Root.transform.Find("WaiKuang/bkkuang").gameObject;
 txt_Title= Root.transform.Find("WaiKuang/txt_Title").gameObject;
 btn_Close= Root.transform.Find("btn_Close").gameObject;
 JiangLi= Root.transform.Find("JiangLi").gameObject;
 // StarRankAwardPanel wraps these three slots, in this order, as its reward cells.
 JiangLi1= Root.transform.Find("JiangLi/JiangLi1").gameObject;
 JiangLi2= Root.transform.Find("JiangLi/JiangLi2").gameObject;
 JiangLi3= Root.transform.Find("JiangLi/JiangLi3").gameObject;
 txt_ShuoMing2= Root.transform.Find("txt_ShuoMing2").gameObject;
 txt_ShuoMing1= Root.transform.Find("txt_ShuoMing1").gameObject;
}

}
