/*
 * Holds references to the star ranking help window: its frame, three rule text lines, a reward
 * list panel with one cell of five reward slots, a details label and a close button. Each
 * reference is resolved by a fixed path under the root passed to Init.
 */
using UnityEngine;

public class StarRankHelp 
{
    public GameObject Root;
    public GameObject WaiKuang;
    public GameObject bkkuang;
    public GameObject txt_Title;
    public GameObject Up;
    public GameObject txt_1;
    public GameObject txt_2;
    public GameObject txt_3;
    public GameObject txt_JLGuiZe;
    public GameObject Low;
    public GameObject panel;
    /// <summary>
    /// The object at "Low/panel/cell"; the JiangLi1 to JiangLi5 slots and txt_JiangLiText are its
    /// children.
    /// </summary>
    public GameObject m_cell;
    public GameObject txt_JiangLiText;
    public GameObject JiangLi1;
    public GameObject JiangLi2;
    public GameObject JiangLi3;
    public GameObject JiangLi4;
    public GameObject JiangLi5;
    public GameObject txt_JLXingQing;
    public GameObject btn_Close;
    /// <summary>
    /// Must be called before any field is read. A missing path makes Find return null and the
    /// following .gameObject throws.
    /// </summary>
    public void Init(GameObject root) {
        Root = root;
 WaiKuang= Root.transform.Find("WaiKuang").gameObject;
 bkkuang= Root.transform.Find("WaiKuang/bkkuang").gameObject;
 txt_Title= Root.transform.Find("WaiKuang/txt_Title").gameObject;
 Up= Root.transform.Find("Up").gameObject;
 txt_1= Root.transform.Find("Up/txt_1").gameObject;
 txt_2= Root.transform.Find("Up/txt_2").gameObject;
 txt_3= Root.transform.Find("Up/txt_3").gameObject;
 txt_JLGuiZe= Root.transform.Find("Up/txt_JLGuiZe").gameObject;
 Low= Root.transform.Find("Low").gameObject;
 panel= Root.transform.Find("Low/panel").gameObject;
 m_cell= Root.transform.Find("Low/panel/cell").gameObject;
 txt_JiangLiText= Root.transform.Find("Low/panel/cell/txt_JiangLiText").gameObject;
 JiangLi1= Root.transform.Find("Low/panel/cell/JiangLi1").gameObject;
 JiangLi2= Root.transform.Find("Low/panel/cell/JiangLi2").gameObject;
 JiangLi3= Root.transform.Find("Low/panel/cell/JiangLi3").gameObject;
 JiangLi4= Root.transform.Find("Low/panel/cell/JiangLi4").gameObject;
 JiangLi5= Root.transform.Find("Low/panel/cell/JiangLi5").gameObject;
 txt_JLXingQing= Root.transform.Find("Low/txt_JLXingQing").gameObject;
 btn_Close= Root.transform.Find("btn_Close").gameObject;
}
}
