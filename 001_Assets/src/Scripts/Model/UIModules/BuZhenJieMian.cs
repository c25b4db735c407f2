/*
 * Caches references to the objects in one UI hierarchy so other code can reach them by field
 * instead of by path. Init stores the given root, then resolves each child by a slash-separated
 * path relative to that root with Transform.Find and keeps its GameObject. Every field stays null
 * until Init has run, so Init must be called before any field is read.
 */
using UnityEngine;

	public class BuZhenJieMian
	{
		/// <summary>
		/// Set by Init; every other field is looked up beneath this object, so it is assigned
		/// before any lookup.
		/// </summary>
		public GameObject Root;
		public GameObject Bk;
		public GameObject bkBkkuang;
		public GameObject Low;
		public GameObject btn_HuanRen;
		public GameObject txt_HuanRen;
		public GameObject btn_KaiZhan;
		public GameObject txt_KaiZhan;
		public GameObject btn_ZuoCeBaoChao;
		public GameObject txt_ZuoCeBaoChao;
		public GameObject btn_YouCeBaoChao;
		public GameObject txt_YouCeBaoChao;
		public GameObject btn_PuTong;
		public GameObject txt_PuTong;
		public GameObject DaoJiShi;
		public GameObject DJSBk;
		public GameObject txt_DaoJiShiZhi;
		public GameObject txt_DaoJiShi;
		public GameObject XuanZheYuanJun;
		public GameObject txt_ZDXuanZhe;
		public GameObject ckb_Checkbox;
		public GameObject CheckedSprite;
		public GameObject ZQBZ;
		public GameObject bkZQBZ;
		public GameObject txt_Title;
		public GameObject DiWoZDL;
		public GameObject ZhanDouLi;
		public GameObject ZhanDouLiBk;
		public GameObject txt_WoFangZhi_Yellow;
		public GameObject txt_WoFangZhi_Red;
		public GameObject txt_WoFang;
		public GameObject txt_DiFangZhi;
		public GameObject txt_DiFang;
		public GameObject TiShi;
		public GameObject TiShiBk;
		public GameObject btn_Close;

		/// <summary>
		/// The root must not be null, since every lookup goes through Root.transform. Calling Init
		/// again replaces all fields with children of the new root. If any path is absent, Find
		/// returns null and reading .gameObject throws a NullReferenceException, leaving the fields
		/// after that point unset.
		/// </summary>
		public void Init(GameObject root)
		{
			Root = root;
			// Each path segment matches one direct child by name, so "Low/btn_HuanRen" means child
			// Low, then its child btn_HuanRen. Transform.Find also finds inactive children, so
			// these lookups work while parts of the panel are hidden.
			Bk = Root.transform.Find("Bk").gameObject;
			bkBkkuang = Root.transform.Find("Bk/bkBkkuang").gameObject;
			Low = Root.transform.Find("Low").gameObject;
			btn_HuanRen = Root.transform.Find("Low/btn_HuanRen").gameObject;
			txt_HuanRen = Root.transform.Find("Low/btn_HuanRen/txt_HuanRen").gameObject;
			btn_KaiZhan = Root.transform.Find("Low/btn_KaiZhan").gameObject;
			txt_KaiZhan = Root.transform.Find("Low/btn_KaiZhan/txt_KaiZhan").gameObject;
			btn_ZuoCeBaoChao = Root.transform.Find("Low/btn_ZuoCeBaoChao").gameObject;
			txt_ZuoCeBaoChao = Root.transform.Find("Low/btn_ZuoCeBaoChao/txt_ZuoCeBaoChao").gameObject;
			btn_YouCeBaoChao = Root.transform.Find("Low/btn_YouCeBaoChao").gameObject;
			txt_YouCeBaoChao = Root.transform.Find("Low/btn_YouCeBaoChao/txt_YouCeBaoChao").gameObject;
			btn_PuTong = Root.transform.Find("Low/btn_PuTong").gameObject;
			txt_PuTong = Root.transform.Find("Low/btn_PuTong/txt_PuTong").gameObject;
			DaoJiShi = Root.transform.Find("Low/DaoJiShi").gameObject;
			DJSBk = Root.transform.Find("Low/DaoJiShi/DJSBk").gameObject;
			txt_DaoJiShiZhi = Root.transform.Find("Low/DaoJiShi/txt_DaoJiShiZhi").gameObject;
			txt_DaoJiShi = Root.transform.Find("Low/DaoJiShi/txt_DaoJiShi").gameObject;
			XuanZheYuanJun = Root.transform.Find("Low/XuanZheYuanJun").gameObject;
			txt_ZDXuanZhe = Root.transform.Find("Low/XuanZheYuanJun/txt_ZDXuanZhe").gameObject;
			ckb_Checkbox = Root.transform.Find("Low/XuanZheYuanJun/ckb_Checkbox").gameObject;
			// This is the deepest lookup, four levels below the root, and it breaks if any of Low,
			// XuanZheYuanJun or ckb_Checkbox is renamed.
			CheckedSprite = Root.transform.Find("Low/XuanZheYuanJun/ckb_Checkbox/CheckedSprite").gameObject;
			ZQBZ = Root.transform.Find("ZQBZ").gameObject;
			bkZQBZ = Root.transform.Find("ZQBZ/bkZQBZ").gameObject;
			txt_Title = Root.transform.Find("ZQBZ/txt_Title").gameObject;
			DiWoZDL = Root.transform.Find("DiWoZDL").gameObject;
			ZhanDouLi = Root.transform.Find("DiWoZDL/ZhanDouLi").gameObject;
			ZhanDouLiBk = Root.transform.Find("DiWoZDL/ZhanDouLi/ZhanDouLiBk").gameObject;
			txt_WoFangZhi_Yellow = Root.transform.Find("DiWoZDL/ZhanDouLi/txt_WoFangZhi_Yellow").gameObject;
			txt_WoFangZhi_Red = Root.transform.Find("DiWoZDL/ZhanDouLi/txt_WoFangZhi_Red").gameObject;
			txt_WoFang = Root.transform.Find("DiWoZDL/ZhanDouLi/txt_WoFang").gameObject;
			txt_DiFangZhi = Root.transform.Find("DiWoZDL/ZhanDouLi/txt_DiFangZhi").gameObject;
			txt_DiFang = Root.transform.Find("DiWoZDL/ZhanDouLi/txt_DiFang").gameObject;
			// TiShi is a sibling of ZhanDouLi under DiWoZDL, not its child, so its path has two
			// segments.
			TiShi = Root.transform.Find("DiWoZDL/TiShi").gameObject;
			TiShiBk = Root.transform.Find("DiWoZDL/TiShi/TiShiBk").gameObject;
			// btn_Close hangs directly off the root, unlike the other buttons, which sit under
			// Low.
			btn_Close = Root.transform.Find("btn_Close").gameObject;
		}
	}
