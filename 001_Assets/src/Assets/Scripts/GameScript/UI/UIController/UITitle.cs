/*
 * Looks up a fixed tree of child objects under one root and keeps a field for each, so callers can
 * reach them without searching again. Init must run before any field is read, because every field
 * is null until then. Each field is filled by a path lookup from Root, so the fields mirror the
 * hierarchy: a top bar with three resource groups, a toggle button with a marker, and a panel of
 * five buttons that each have a text child and a marker child.
 */
using UnityEngine;

/// <summary>
/// This is a plain class, not a component, so it is created with new and receives no Unity
/// callbacks.
/// </summary>
public class UITitle
{
	/// <summary>
	/// Init sets this field, and every path lookup below starts from it.
	/// </summary>
	public GameObject Root;

	public GameObject QB;

	public GameObject Up;

	public GameObject bkUp;

	public GameObject ZiYuanTuBiao;

	/// <summary>
	/// The three groups under QB/Up/ZiYuanTuBiao share one shape: group, frame, add button, icon
	/// and text.
	/// </summary>
	public GameObject ShuiTelvarel;

	public GameObject ShuiTelvarelShuZhiKuang;

	public GameObject btn_AddShuiTelvarel;

	public GameObject ShuiTelvarelIcon;

	public GameObject txt_ShuiTelvarelShu;

	public GameObject ZuanShi;

	public GameObject ZuanShiShuZhiKuang;

	public GameObject btn_AddZuanShi;

	public GameObject ZuanShiIcon;

	public GameObject txt_ZuanShiShu;

	public GameObject TiLi;

	public GameObject TiLiShuZhiKuang;

	public GameObject btn_AddTiLi;

	public GameObject TiLiIcon;

	public GameObject txt_TiLiZhi;

	public GameObject btn_XiaLa;

	public GameObject TiShiDian;

	public GameObject btn_Return;

	public GameObject Border;

	public GameObject XLbk;

	/// <summary>
	/// Each panel button is followed by its text child and its marker child, in the same order for
	/// all five.
	/// </summary>
	public GameObject btn_YX;

	public GameObject txt_YX;

	public GameObject YXTiShiDian;

	public GameObject btn_ZR;

	public GameObject txt_ZR;

	public GameObject ZRTiShiDian;

	public GameObject btn_CK;

	public GameObject txt_CK;

	public GameObject CKTiShiDian;

	public GameObject btn_RW;

	public GameObject txt_RW;

	public GameObject RWTiShiDian;

	public GameObject btn_YJ;

	public GameObject txt_YJ;

	public GameObject YJTiShiDian;

	/// <summary>
	/// Passing null makes the first lookup throw. Calling Init again with another root replaces
	/// every field.
	/// </summary>
	public void Init(GameObject root)
	{
		Root = root;
		// A slash path makes Transform.Find follow exact child names level by level, not search
		// the whole tree. If a name is missing, Find returns null, .gameObject throws, and the
		// fields after it keep their old values.
		QB = Root.transform.Find("QB").gameObject;
		Up = Root.transform.Find("QB/Up").gameObject;
		bkUp = Root.transform.Find("QB/Up/bkUp").gameObject;
		ZiYuanTuBiao = Root.transform.Find("QB/Up/ZiYuanTuBiao").gameObject;
		ShuiTelvarel = Root.transform.Find("QB/Up/ZiYuanTuBiao/ShuiTelvarel").gameObject;
		ShuiTelvarelShuZhiKuang = Root.transform.Find("QB/Up/ZiYuanTuBiao/ShuiTelvarel/ShuiTelvarelShuZhiKuang").gameObject;
		btn_AddShuiTelvarel = Root.transform.Find("QB/Up/ZiYuanTuBiao/ShuiTelvarel/btn_AddShuiTelvarel").gameObject;
		ShuiTelvarelIcon = Root.transform.Find("QB/Up/ZiYuanTuBiao/ShuiTelvarel/ShuiTelvarelIcon").gameObject;
		txt_ShuiTelvarelShu = Root.transform.Find("QB/Up/ZiYuanTuBiao/ShuiTelvarel/txt_ShuiTelvarelShu").gameObject;
		ZuanShi = Root.transform.Find("QB/Up/ZiYuanTuBiao/ZuanShi").gameObject;
		ZuanShiShuZhiKuang = Root.transform.Find("QB/Up/ZiYuanTuBiao/ZuanShi/ZuanShiShuZhiKuang").gameObject;
		btn_AddZuanShi = Root.transform.Find("QB/Up/ZiYuanTuBiao/ZuanShi/btn_AddZuanShi").gameObject;
		ZuanShiIcon = Root.transform.Find("QB/Up/ZiYuanTuBiao/ZuanShi/ZuanShiIcon").gameObject;
		txt_ZuanShiShu = Root.transform.Find("QB/Up/ZiYuanTuBiao/ZuanShi/txt_ZuanShiShu").gameObject;
		TiLi = Root.transform.Find("QB/Up/ZiYuanTuBiao/TiLi").gameObject;
		TiLiShuZhiKuang = Root.transform.Find("QB/Up/ZiYuanTuBiao/TiLi/TiLiShuZhiKuang").gameObject;
		btn_AddTiLi = Root.transform.Find("QB/Up/ZiYuanTuBiao/TiLi/btn_AddTiLi").gameObject;
		TiLiIcon = Root.transform.Find("QB/Up/ZiYuanTuBiao/TiLi/TiLiIcon").gameObject;
		txt_TiLiZhi = Root.transform.Find("QB/Up/ZiYuanTuBiao/TiLi/txt_TiLiZhi").gameObject;
		// Lookup order does not matter, because each lookup starts from Root. btn_XiaLa sits
		// directly under QB, outside Up.
		btn_XiaLa = Root.transform.Find("QB/btn_XiaLa").gameObject;
		TiShiDian = Root.transform.Find("QB/btn_XiaLa/TiShiDian").gameObject;
		// btn_Return is a child of QB/Up, even though it is looked up after the btn_XiaLa entries.
		btn_Return = Root.transform.Find("QB/Up/btn_Return").gameObject;
		Border = Root.transform.Find("QB/Border").gameObject;
		XLbk = Root.transform.Find("QB/Border/XLbk").gameObject;
		// The five buttons are siblings of XLbk under QB/Border.
		btn_YX = Root.transform.Find("QB/Border/btn_YX").gameObject;
		txt_YX = Root.transform.Find("QB/Border/btn_YX/txt_YX").gameObject;
		YXTiShiDian = Root.transform.Find("QB/Border/btn_YX/YXTiShiDian").gameObject;
		btn_ZR = Root.transform.Find("QB/Border/btn_ZR").gameObject;
		txt_ZR = Root.transform.Find("QB/Border/btn_ZR/txt_ZR").gameObject;
		ZRTiShiDian = Root.transform.Find("QB/Border/btn_ZR/ZRTiShiDian").gameObject;
		btn_CK = Root.transform.Find("QB/Border/btn_CK").gameObject;
		txt_CK = Root.transform.Find("QB/Border/btn_CK/txt_CK").gameObject;
		CKTiShiDian = Root.transform.Find("QB/Border/btn_CK/CKTiShiDian").gameObject;
		btn_RW = Root.transform.Find("QB/Border/btn_RW").gameObject;
		txt_RW = Root.transform.Find("QB/Border/btn_RW/txt_RW").gameObject;
		RWTiShiDian = Root.transform.Find("QB/Border/btn_RW/RWTiShiDian").gameObject;
		btn_YJ = Root.transform.Find("QB/Border/btn_YJ").gameObject;
		txt_YJ = Root.transform.Find("QB/Border/btn_YJ/txt_YJ").gameObject;
		YJTiShiDian = Root.transform.Find("QB/Border/btn_YJ/YJTiShiDian").gameObject;
	}
}
