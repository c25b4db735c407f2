/*
 * Collects references to a fixed panel hierarchy. Init receives the root object, finds each child
 * by its full path beneath it and stores it in a public field. The fields only hold references;
 * nothing here sets text, state or handlers. Paths under Bg/QB cover bkBJ, the Low labels, a
 * scroll grid holding one row named item, and the Up header.
 */
using UnityEngine;

namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuo
    {
        /// <summary>
        /// Root passed to Init; every other field is found by a path relative to it.
        /// </summary>
        public GameObject Root;

        public GameObject Bg;
        public GameObject QB;

        public GameObject bkBJ;

        /// <summary>
        /// Low is the parent of the labels from txt_Tilti to txt_SHJM, each found under Bg/QB/Low.
        /// </summary>
        public GameObject Low;
        public GameObject txt_Tilti;


        public GameObject txt_GJL;

        public GameObject txt_FYL;

        public GameObject txt_HP;

        public GameObject txt_BJ;

        public GameObject txt_MZ;

        public GameObject txt_SB;

        public GameObject txt_SHJS;

        public GameObject txt_SHJM;

        /// <summary>
        /// scrollGrid_KeJi contains grid_Keji, whose item child is one row; the fields from item
        /// down to Mask point into that row.
        /// </summary>
        public GameObject scrollGrid_KeJi;
        public GameObject grid_Keji;
        public GameObject item;
        public GameObject txt_DQxiaoGuo;

        public GameObject txt_ShengJiXiaoGuo;

        public GameObject txt_Max;

        public GameObject txt_Name;

        public GameObject bnt_KeJi;
        public GameObject ShuiTelvarel;

        public GameObject txt_DengJi;

        public GameObject bnt_ShengJi;

        public GameObject KeJiDianIconS;

        public GameObject txt_XianZhi;

        public GameObject txt_ShuLiang;

        public GameObject txt_ShengJi;

        public GameObject Mask;
        public GameObject Up;
        public GameObject txt_Title;
        public GameObject bnt_Close;
        public GameObject bnt_Promptbutton;
        public GameObject KeJiDianIcon;
        public GameObject txt_KeJiDianShuLiang;

        /// <summary>
        /// Call Init before reading any field. Each Find is followed by .gameObject, so a path
        /// missing from the hierarchy throws a NullReferenceException at that line and leaves the
        /// later fields unset.
        /// </summary>
        public void Init(GameObject root)
        {
            Root = root;

            Bg = Root.transform.Find("Bg").gameObject;

            QB = Root.transform.Find("Bg/QB").gameObject;

            bkBJ = Root.transform.Find("Bg/QB/bkBJ").gameObject;

            Low = Root.transform.Find("Bg/QB/Low").gameObject;

            txt_Tilti = Root.transform.Find("Bg/QB/Low/txt_Tilti").gameObject;

            txt_GJL = Root.transform.Find("Bg/QB/Low/txt_GJL").gameObject;

            txt_FYL = Root.transform.Find("Bg/QB/Low/txt_FYL").gameObject;

            txt_HP = Root.transform.Find("Bg/QB/Low/txt_HP").gameObject;

            txt_BJ = Root.transform.Find("Bg/QB/Low/txt_BJ").gameObject;

            txt_MZ = Root.transform.Find("Bg/QB/Low/txt_MZ").gameObject;

            txt_SB = Root.transform.Find("Bg/QB/Low/txt_SB").gameObject;

            txt_SHJS = Root.transform.Find("Bg/QB/Low/txt_SHJS").gameObject;

            txt_SHJM = Root.transform.Find("Bg/QB/Low/txt_SHJM").gameObject;

            scrollGrid_KeJi = Root.transform.Find("Bg/QB/scrollGrid_KeJi").gameObject;

            grid_Keji = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji").gameObject;

            // The row has the same child names that GJiYiCell looks up from its own root, such as
            // bnt_ShengJi/Cost/txt_ShuLiang and txt_Max.
            item = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item").gameObject;

            txt_DQxiaoGuo = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/txt_DQxiaoGuo").gameObject;

            txt_ShengJiXiaoGuo = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/txt_ShengJiXiaoGuo").gameObject;

            txt_Max = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/txt_Max").gameObject;

            txt_Name = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/txt_Name").gameObject;

            bnt_KeJi = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_KeJi").gameObject;

            ShuiTelvarel = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_KeJi/ShuiTelvarel").gameObject;

            txt_DengJi = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/txt_DengJi").gameObject;

            bnt_ShengJi = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_ShengJi").gameObject;

            // Paths must match object names exactly; this one and the Mask path end in a space.
            KeJiDianIconS = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_ShengJi/Cost/KeJiDianIconS ").gameObject;

            // txt_XianZhi sits beside Cost under bnt_ShengJi, while txt_ShuLiang and KeJiDianIconS
            // sit inside Cost, so hiding Cost leaves the limit label visible.
            txt_XianZhi = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_ShengJi/txt_XianZhi").gameObject;

            txt_ShuLiang = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_ShengJi/Cost/txt_ShuLiang").gameObject;

            txt_ShengJi = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/bnt_ShengJi/txt_ShengJi").gameObject;

            Mask = Root.transform.Find("Bg/QB/scrollGrid_KeJi/grid_Keji/item/Mask ").gameObject;

            // Up holds the header: the title, the close and prompt buttons, and KeJiDianIcon with
            // its count label.
            Up = Root.transform.Find("Bg/QB/Up").gameObject;

            txt_Title = Root.transform.Find("Bg/QB/Up/txt_Title").gameObject;

            bnt_Close = Root.transform.Find("Bg/QB/Up/bnt_Close").gameObject;

            bnt_Promptbutton = Root.transform.Find("Bg/QB/Up/bnt_Promptbutton").gameObject;

            KeJiDianIcon = Root.transform.Find("Bg/QB/Up/KeJiDianIcon").gameObject;

            txt_KeJiDianShuLiang = Root.transform.Find("Bg/QB/Up/txt_KeJiDianShuLiang").gameObject;
        }
    }
}
