/*
 * Holds references to the star ranking window's child objects, each looked up by a fixed hierarchy
 * path under one root object. Init must be called once with that root before any field is read.
 * Each path is relative to the root, so a renamed or moved child makes Find return null and the
 * following .gameObject throws. The row fields point at the single "cell" object under the scroll
 * grid's panel, and the header fields point at objects under "Above", split between its "InRank"
 * group and its direct children.
 */
using UnityEngine;

public class StarRank 
{
    public GameObject Root;
    public GameObject DiKuang;
    public GameObject bkKuang;
    public GameObject txt_Title;
    public GameObject scrollGrid_PaiHangBang;
    public GameObject panel;
    public GameObject cell;
    public GameObject PHBk;
    public GameObject txt_playerName;
    public GameObject txt_VIP;
    /// <summary>
    /// Parent of starIconBig and txt_XXShuLiang inside the row cell.
    /// </summary>
    public GameObject XXSL;
    /// <summary>
    /// Found under Above/InRank/XXShuLiang in the header, not in the row cell, despite sitting
    /// among the row fields.
    /// </summary>
    public GameObject starIcon;
    public GameObject txt_XXShuLiang;
    public GameObject HeadIcon;
    public GameObject IconDiBk;
    public GameObject Frame;
    public GameObject Icon;
    public GameObject JiaAn;
    public GameObject DengJiKuang;
    public GameObject txt_DengJi;
    public GameObject XingBie;
    public GameObject XingBieKuang;
    public GameObject XingBieNanIcon;
    public GameObject XingBieNvIcon;
    public GameObject BianJiao;
    public GameObject MingCiIcon;
    public GameObject txt_MingCi;
    public GameObject Above;
    public GameObject XXShuLiang;
    public GameObject TextBox;
    public GameObject txt_ShuLiang;
    /// <summary>
    /// Star icon inside the row cell's XXSL group; the header's own star icon is starIcon.
    /// </summary>
    public GameObject starIconBig;
    public GameObject txt_NiDePaiMing;
    public GameObject btn_PMJiangLi;
    public GameObject txt_PMJiangLi;
    public GameObject btn_MyBX;
    public GameObject txt_NotInRank;
    public GameObject btn_Close;
    /// <summary>
    /// Every lookup below depends on root having exactly these descendant names; no path is checked
    /// before use.
    /// </summary>
    public void Init(GameObject root) {
        Root = root;
 DiKuang= Root.transform.Find("DiKuang").gameObject;
 bkKuang= Root.transform.Find("DiKuang/bkKuang").gameObject;
 txt_Title= Root.transform.Find("DiKuang/txt_Title").gameObject;
 scrollGrid_PaiHangBang= Root.transform.Find("scrollGrid_PaiHangBang").gameObject;
 panel= Root.transform.Find("scrollGrid_PaiHangBang/panel").gameObject;
 cell= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell").gameObject;
 // Every path from here to txt_MingCi resolves inside the one cell object, so these fields reach
 // that object's children only.
 PHBk= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/PHBk").gameObject;
 txt_playerName= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/txt_playerName").gameObject;
 txt_VIP= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/txt_VIP").gameObject;
 XXSL= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/XXSL").gameObject;
 starIconBig = Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/XXSL/starIconBig").gameObject;
 txt_XXShuLiang= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/XXSL/txt_XXShuLiang").gameObject;
 HeadIcon= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon").gameObject;
 IconDiBk= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/IconDiBk").gameObject;
 Frame= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/Frame").gameObject;
 Icon= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/Icon").gameObject;
 JiaAn= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/JiaAn").gameObject;
 DengJiKuang= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/DengJiKuang").gameObject;
 txt_DengJi= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/txt_DengJi").gameObject;
 XingBie= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/XingBie").gameObject;
 XingBieKuang= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/XingBie/XingBieKuang").gameObject;
 XingBieNanIcon= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/XingBie/XingBieNanIcon").gameObject;
 XingBieNvIcon= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/XingBie/XingBieNvIcon").gameObject;
 BianJiao= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/HeadIcon/BianJiao").gameObject;
 MingCiIcon= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/MingCiIcon").gameObject;
 txt_MingCi= Root.transform.Find("scrollGrid_PaiHangBang/panel/cell/txt_MingCi").gameObject;
 Above= Root.transform.Find("Above").gameObject;
 // The InRank group itself gets no field; only its descendants are stored.
 XXShuLiang= Root.transform.Find("Above/InRank/XXShuLiang").gameObject;
 TextBox= Root.transform.Find("Above/InRank/XXShuLiang/TextBox").gameObject;
 txt_ShuLiang= Root.transform.Find("Above/InRank/XXShuLiang/txt_ShuLiang").gameObject;
 starIcon= Root.transform.Find("Above/InRank/XXShuLiang/starIcon").gameObject;
 txt_NiDePaiMing= Root.transform.Find("Above/InRank/txt_NiDePaiMing").gameObject;
 btn_PMJiangLi= Root.transform.Find("Above/btn_PMJiangLi").gameObject;
 txt_PMJiangLi= Root.transform.Find("Above/btn_PMJiangLi/txt_PMJiangLi").gameObject;
 // Lives under InRank, while btn_PMJiangLi and txt_NotInRank below are direct children of Above.
 btn_MyBX= Root.transform.Find("Above/InRank/btn_MyBX").gameObject;
 txt_NotInRank= Root.transform.Find("Above/txt_NotInRank").gameObject;
 // The close button is a direct child of the root, outside both the list and the header.
 btn_Close= Root.transform.Find("btn_Close").gameObject;
 
}

}
