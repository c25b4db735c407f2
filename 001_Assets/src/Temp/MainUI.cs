/*
 * Holds references to the parts of a main screen UI hierarchy so other code can reach them without
 * searching each time. Init takes the hierarchy's root object and finds the other fields by
 * slash-separated paths relative to it. The fields stay null until Init runs, so Init must be
 * called before any of them are read. Most paths lie under the QB child, while DebugRoot sits
 * directly under the root.
 */
using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour, so it is created with new and filled by Init rather than
/// through the Inspector.
/// </summary>
public class MainUI
{
    public GameObject Root;
    //左侧框框
    public GameObject QB;
    //上边框
    public GameObject Up;
    //玩家头像（点击头像）
    public GameObject PlayerIcon;
    //低层头像挂点
    public GameObject HeadIconLow;
    //头像挂点
    public GameObject HeadIcon;
    //上层头像挂点（保护罩）
    public GameObject HeadIconUp;
    //进度条边框
    public GameObject pgsb_ProgressBar;
    //进度条进度
    public GameObject pgsb_ProgressBar_Foreground;
    //VIP等级框
    public GameObject VIPKuang;
    //等级框
    public GameObject DengJiKuang;
    //等级
    public GameObject txt_DengJi;
    //vip等级
    public GameObject txt_VIP;
    //左侧功能按钮群
    public GameObject Left;
    //在线福利
    public GameObject btn_ZX;
    /// <summary>
    /// Both are children of btn_ZX, so hiding that button hides them as well.
    /// </summary>
    public GameObject ZXBaoXiang;
    public GameObject ZX;
    //在线时间
    public GameObject txt_Time;
    //首冲
    public GameObject btn_SC;
    public GameObject SCBaoXiang;
    public GameObject SC;
    //聊天
    public GameObject Chat;
    public GameObject btn_Chat;
    /// <summary>
    /// Parent of TSDi and txt_ShuLiang under Chat, so toggling it shows or hides both together.
    /// </summary>
    public GameObject TiShiShuLiang;
    public GameObject TSDi;
    public GameObject txt_ShuLiang;
    //好友
    public GameObject btn_Friends;
    public GameObject Friend;
    public GameObject FriendTiShiDian;
    //系统提示
    public GameObject XiTongTiShiLow;
    /// <summary>
    /// Nesting runs XiTongTiShiLow, XiTongTiShiRoot, XiTongTiShi, then Preffix, which holds XTBK
    /// and txt_TiShiBiaoTi.
    /// </summary>
    public GameObject XiTongTiShiRoot;
    public GameObject WenZiXianS;
    public GameObject XiTongTiShi;
    public GameObject Preffix;
    public GameObject XTBK;
    public GameObject txt_TiShiBiaoTi;
    public GameObject txt_XiTongTiShi;
    //右侧按钮群
    public GameObject UpButton;
    //充值
    public GameObject btn_ChongZhi;
    public GameObject ChongZhi;
    public GameObject CZTiShiDian;
    //活动
    public GameObject btn_HuoDong;
    public GameObject HuoDong;
    public GameObject HDTiShiDian;
    //商城
    public GameObject btn_ShangCheng;
    public GameObject ShangCheng;
    public GameObject SCTiShiDian;
    //DebugRoot
    public GameObject DebugRoot;
    /// <summary>
    /// Each lookup uses a full path from Root, so apart from Root being set first, the order of
    /// these lines does not matter. If a path is missing, Transform.Find returns null and reading
    /// .gameObject throws NullReferenceException, which leaves every field after it unset. Renaming
    /// or moving an object in the hierarchy means updating its path here.
    /// </summary>
    public void Init(GameObject root)
    {
        // Set first because every Find below starts from it; a null root throws on the next line.
        Root = root;
        QB = Root.transform.Find("QB").gameObject;
        Up = Root.transform.Find("QB/Up").gameObject;
        PlayerIcon = Root.transform.Find("QB/Up/PlayerIcon").gameObject;
        HeadIconLow = Root.transform.Find("QB/Up/PlayerIcon/HeadIconLow").gameObject;
        HeadIcon = Root.transform.Find("QB/Up/PlayerIcon/HeadIcon").gameObject;
        HeadIconUp = Root.transform.Find("QB/Up/PlayerIcon/HeadIconUp").gameObject;
        pgsb_ProgressBar = Root.transform.Find("QB/Up/PlayerIcon/pgsb_ProgressBar").gameObject;
        // The fill is nested inside the bar's frame, so hiding or scaling the frame also affects
        // the fill.
        pgsb_ProgressBar_Foreground = Root.transform.Find("QB/Up/PlayerIcon/pgsb_ProgressBar/pgsb_ProgressBar_Foreground").gameObject;
        VIPKuang = Root.transform.Find("QB/Up/PlayerIcon/VIPKuang").gameObject;
        DengJiKuang = Root.transform.Find("QB/Up/PlayerIcon/DengJiKuang").gameObject;
        txt_DengJi = Root.transform.Find("QB/Up/PlayerIcon/txt_DengJi").gameObject;
        txt_VIP = Root.transform.Find("QB/Up/PlayerIcon/txt_VIP").gameObject;
        Left = Root.transform.Find("QB/Left").gameObject;
        btn_ZX = Root.transform.Find("QB/Left/btn_ZX").gameObject;
        ZXBaoXiang = Root.transform.Find("QB/Left/btn_ZX/ZXBaoXiang").gameObject;
        ZX = Root.transform.Find("QB/Left/btn_ZX/ZX").gameObject;
        // Sibling of btn_ZX under Left, not its child, so hiding btn_ZX leaves it visible.
        txt_Time = Root.transform.Find("QB/Left/txt_Time").gameObject;
        btn_SC = Root.transform.Find("QB/Left/btn_SC").gameObject;
        SCBaoXiang = Root.transform.Find("QB/Left/btn_SC/SCBaoXiang").gameObject;
        SC = Root.transform.Find("QB/Left/btn_SC/SC").gameObject;
        Chat = Root.transform.Find("QB/Chat").gameObject;
        btn_Chat = Root.transform.Find("QB/Chat/btn_Chat").gameObject;
        TiShiShuLiang = Root.transform.Find("QB/Chat/TiShiShuLiang").gameObject;
        TSDi = Root.transform.Find("QB/Chat/TiShiShuLiang/TSDi").gameObject;
        txt_ShuLiang = Root.transform.Find("QB/Chat/TiShiShuLiang/txt_ShuLiang").gameObject;
        btn_Friends = Root.transform.Find("QB/btn_Friends").gameObject;
        Friend = Root.transform.Find("QB/btn_Friends/Friend").gameObject;
        FriendTiShiDian = Root.transform.Find("QB/btn_Friends/FriendTiShiDian").gameObject;
        XiTongTiShiLow = Root.transform.Find("QB/XiTongTiShiLow").gameObject;
        XiTongTiShiRoot = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot").gameObject;
        XiTongTiShi = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot/XiTongTiShi").gameObject;
        Preffix = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot/XiTongTiShi/Preffix").gameObject;
        XTBK = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot/XiTongTiShi/Preffix/XTBK").gameObject;
        txt_TiShiBiaoTi = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot/XiTongTiShi/Preffix/txt_TiShiBiaoTi").gameObject;
        // Sibling of Preffix rather than its child, so hiding Preffix does not hide this text.
        txt_XiTongTiShi = Root.transform.Find("QB/XiTongTiShiLow/XiTongTiShiRoot/XiTongTiShi/txt_XiTongTiShi").gameObject;
        UpButton = Root.transform.Find("QB/UpButton").gameObject;
        btn_ChongZhi = Root.transform.Find("QB/UpButton/btn_ChongZhi").gameObject;
        ChongZhi = Root.transform.Find("QB/UpButton/btn_ChongZhi/ChongZhi").gameObject;
        CZTiShiDian = Root.transform.Find("QB/UpButton/btn_ChongZhi/CZTiShiDian").gameObject;
        btn_HuoDong = Root.transform.Find("QB/UpButton/btn_HuoDong").gameObject;
        HuoDong = Root.transform.Find("QB/UpButton/btn_HuoDong/HuoDong").gameObject;
        HDTiShiDian = Root.transform.Find("QB/UpButton/btn_HuoDong/HDTiShiDian").gameObject;
        btn_ShangCheng = Root.transform.Find("QB/UpButton/btn_ShangCheng").gameObject;
        ShangCheng = Root.transform.Find("QB/UpButton/btn_ShangCheng/ShangCheng").gameObject;
        SCTiShiDian = Root.transform.Find("QB/UpButton/btn_ShangCheng/SCTiShiDian").gameObject;
        // Found directly under Root, outside QB, so deactivating QB leaves it visible.
        DebugRoot= Root.transform.Find("DebugRoot").gameObject;
    }
}
