/*
 * Keeps references to the children of one UI root so other code can reach them through public
 * fields. Init finds each child once by its path under the root and stores the GameObject; nothing
 * else in the class reads or changes these fields. Every field stays null until Init runs. Init
 * must be called with the root of the matching hierarchy: if a path is not found, the
 * `.gameObject` access on the null Transform throws a NullReferenceException. Fields before that
 * lookup are then already set, and fields after it keep their old values.
 */
#region using

using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;

#endregion

namespace Assets.Scripts.Chapter
{
    /// <summary>
    /// Plain class, not a component, so Unity never fills these fields; only Init sets them.
    /// </summary>
    public class ZhanYi
    {
        #region 战役

        /// <summary>
        /// Parent under which every path in Init is resolved; it is stored first so the later
        /// lookups can use it.
        /// </summary>
        public GameObject Root;

        /// <summary>
        /// Direct children of Root, each found by its bare name.
        /// </summary>
        public GameObject BeiTelvarel;
        public GameObject Details;
        public GameObject ZhanYiGuanBi;
        /// <summary>
        /// Nested one level below ShengYuTiaoZhanCiShu; that parent object itself is not kept in a
        /// field.
        /// </summary>
        public GameObject txt_TiaoZhanShuZi;
        /// <summary>
        /// Two separate siblings whose names differ only by the trailing 1; both are found directly
        /// under Root.
        /// </summary>
        public GameObject YiDongYun;
        public GameObject YiDongYun1;
        /// <summary>
        /// First of six slots. Each slot ZhanYiItemN keeps eight references, and every child name
        /// carries the same number N as the slot.
        /// </summary>
        public GameObject ZhanYiItem1;
        public GameObject XingXingXiao1;
        /// <summary>
        /// Unlike its siblings, this child sits one level deeper, under ZhanYiJianZhu1 rather than
        /// directly under ZhanYiItem1.
        /// </summary>
        public GameObject XuanZhong1;
        public GameObject txt_ZhanYiGuanQiaShu1;
        public GameObject ZhanYiJianZhu1;
        public GameObject ZhanYiMing1;
        public GameObject JiangLiWuPinShuoMing1;
        public GameObject ZhanYiMingDi1;

        /// <summary>
        /// Slot 2, with the same eight-reference layout as slot 1 and the suffix 2 on every name.
        /// </summary>
        public GameObject ZhanYiItem2;
        public GameObject XingXingXiao2;
        public GameObject XuanZhong2;
        public GameObject txt_ZhanYiGuanQiaShu2;
        public GameObject ZhanYiJianZhu2;
        public GameObject ZhanYiMing2;
        public GameObject JiangLiWuPinShuoMing2;
        public GameObject ZhanYiMingDi2;

        /// <summary>
        /// Slot 3, same layout with the suffix 3.
        /// </summary>
        public GameObject ZhanYiItem3;
        public GameObject XingXingXiao3;
        public GameObject XuanZhong3;
        public GameObject txt_ZhanYiGuanQiaShu3;
        public GameObject ZhanYiJianZhu3;
        public GameObject ZhanYiMing3;
        public GameObject JiangLiWuPinShuoMing3;
        public GameObject ZhanYiMingDi3;

        /// <summary>
        /// Slot 4, same layout with the suffix 4.
        /// </summary>
        public GameObject ZhanYiItem4;
        public GameObject XingXingXiao4;
        public GameObject XuanZhong4;
        public GameObject txt_ZhanYiGuanQiaShu4;
        public GameObject ZhanYiJianZhu4;
        public GameObject ZhanYiMing4;
        public GameObject JiangLiWuPinShuoMing4;
        public GameObject ZhanYiMingDi4;

        /// <summary>
        /// Slot 5, same layout with the suffix 5.
        /// </summary>
        public GameObject ZhanYiItem5;
        public GameObject XingXingXiao5;
        public GameObject XuanZhong5;
        public GameObject txt_ZhanYiGuanQiaShu5;
        public GameObject ZhanYiJianZhu5;
        public GameObject ZhanYiMing5;
        public GameObject JiangLiWuPinShuoMing5;
        public GameObject ZhanYiMingDi5;

        /// <summary>
        /// Slot 6, the last slot that Init resolves.
        /// </summary>
        public GameObject ZhanYiItem6;
        public GameObject XingXingXiao6;
        public GameObject XuanZhong6;
        public GameObject txt_ZhanYiGuanQiaShu6;
        public GameObject ZhanYiJianZhu6;
        public GameObject ZhanYiMing6;
        public GameObject JiangLiWuPinShuoMing6;
        public GameObject ZhanYiMingDi6;

        /// <summary>
        /// Found directly under Root; the next two fields are looked up beneath it.
        /// </summary>
        public GameObject ZhanYiTiaoZhan;

        /// <summary>
        /// Both this field and TiaoZhanCostLabel live under ZhanYiTiaoZhan/Animation, a level that
        /// has no field of its own.
        /// </summary>
        public GameObject ZhanYiTiaoZhanTeXiao;
        public GameObject TiaoZhanCostLabel;

        /// <summary>
        /// Container whose JiangLiN children hold the reward entries. Each entry keeps four
        /// references: the entry, its txt_MiaoShuN, its WuPinKuangN and its WuPinTuBiaoN.
        /// </summary>
        public GameObject ZhanYiLanDi;
        public GameObject JiangLi1;
        public GameObject txt_MiaoShu1;
        public GameObject WuPinKuang1;
        public GameObject WuPinTuBiao1;

        public GameObject JiangLi2;
        public GameObject txt_MiaoShu2;
        public GameObject WuPinKuang2;
        public GameObject WuPinTuBiao2;

        /// <summary>
        /// Declared in the order 1, 2, 5, 4, 3. Init assigns the entries in numeric order, and the
        /// declaration order has no effect on lookup.
        /// </summary>
        public GameObject JiangLi5;
        public GameObject txt_MiaoShu5;
        public GameObject WuPinKuang5;
        public GameObject WuPinTuBiao5;

        public GameObject JiangLi4;
        public GameObject txt_MiaoShu4;
        public GameObject WuPinKuang4;
        public GameObject WuPinTuBiao4;

        public GameObject JiangLi3;
        public GameObject txt_MiaoShu3;
        public GameObject WuPinKuang3;
        public GameObject WuPinTuBiao3;

        /// <summary>
        /// Single direct child of Root with no nested references.
        /// </summary>
        public GameObject ZhuanShuWuJiangHeCheng;

        /// <summary>
        /// Both objects live under JiangLiDiTiao, which has no field of its own; the label is a
        /// sibling of GuanQiaLiangShi, not a child of it.
        /// </summary>
        public GameObject GuanQiaLiangShi;
        public GameObject txt_GuanQiaLiangShiShu;

        /// <summary>
        /// Found under ZhanYiMingDi, which has no field of its own; the two labels after it are
        /// nested inside it.
        /// </summary>
        public GameObject ZhanYiMingDa;
        public GameObject txt_TuiJianZhanLi;
        public GameObject txt_ZhanYiGuanQiaShuDa;
        #endregion

        #region Init

        /// <summary>
        /// Resolves every field from the given root. Calling Init again with another root
        /// overwrites all fields, so the instance then refers only to the new hierarchy.
        /// </summary>
        public void Init(GameObject root)
        {
            // Must be assigned before the lookups below, since each one goes through
            // Root.transform.
            Root = root;

            // Transform.Find accepts slash-separated paths relative to Root. Each lookup assumes
            // its target exists and dereferences the result without a check.
            BeiTelvarel=Root.transform.Find("BeiTelvarel").gameObject;
            Details=Root.transform.Find("Details").gameObject;
            ZhanYiGuanBi=Root.transform.Find("ZhanYiGuanBi").gameObject;
            // The parent segment ShengYuTiaoZhanCiShu must exist as well; a missing parent makes
            // this lookup fail in the same way as a missing label.
            txt_TiaoZhanShuZi=Root.transform.Find("ShengYuTiaoZhanCiShu/txt_TiaoZhanShuZi").gameObject;
            YiDongYun=Root.transform.Find("YiDongYun").gameObject;
            YiDongYun1=Root.transform.Find("YiDongYun1").gameObject;
            // The lookups for each slot run in the same order: item, XingXingXiao, XuanZhong,
            // label, ZhanYiJianZhu, ZhanYiMing, JiangLiWuPinShuoMing, ZhanYiMingDi.
            ZhanYiItem1=Root.transform.Find("ZhanYiItem1").gameObject;
            XingXingXiao1=Root.transform.Find("ZhanYiItem1/XingXingXiao1").gameObject;
            // The XuanZhongN path runs through ZhanYiJianZhuN, so renaming or moving the building
            // object also breaks this lookup.
            XuanZhong1=Root.transform.Find("ZhanYiItem1/ZhanYiJianZhu1/XuanZhong1").gameObject;
            txt_ZhanYiGuanQiaShu1=Root.transform.Find("ZhanYiItem1/txt_ZhanYiGuanQiaShu1").gameObject;
            ZhanYiJianZhu1=Root.transform.Find("ZhanYiItem1/ZhanYiJianZhu1").gameObject;
            ZhanYiMing1=Root.transform.Find("ZhanYiItem1/ZhanYiMing1").gameObject;
            JiangLiWuPinShuoMing1=Root.transform.Find("ZhanYiItem1/JiangLiWuPinShuoMing1").gameObject;
            ZhanYiMingDi1=Root.transform.Find("ZhanYiItem1/ZhanYiMingDi1").gameObject;
            // Slots 2 to 6 repeat the slot 1 paths with the number in each name changed.
            ZhanYiItem2=Root.transform.Find("ZhanYiItem2").gameObject;
            XingXingXiao2=Root.transform.Find("ZhanYiItem2/XingXingXiao2").gameObject;
            XuanZhong2=Root.transform.Find("ZhanYiItem2/ZhanYiJianZhu2/XuanZhong2").gameObject;
            txt_ZhanYiGuanQiaShu2=Root.transform.Find("ZhanYiItem2/txt_ZhanYiGuanQiaShu2").gameObject;
            ZhanYiJianZhu2=Root.transform.Find("ZhanYiItem2/ZhanYiJianZhu2").gameObject;
            ZhanYiMing2=Root.transform.Find("ZhanYiItem2/ZhanYiMing2").gameObject;
            JiangLiWuPinShuoMing2=Root.transform.Find("ZhanYiItem2/JiangLiWuPinShuoMing2").gameObject;
            ZhanYiMingDi2=Root.transform.Find("ZhanYiItem2/ZhanYiMingDi2").gameObject;
            ZhanYiItem3=Root.transform.Find("ZhanYiItem3").gameObject;
            XingXingXiao3=Root.transform.Find("ZhanYiItem3/XingXingXiao3").gameObject;
            XuanZhong3=Root.transform.Find("ZhanYiItem3/ZhanYiJianZhu3/XuanZhong3").gameObject;
            txt_ZhanYiGuanQiaShu3=Root.transform.Find("ZhanYiItem3/txt_ZhanYiGuanQiaShu3").gameObject;
            ZhanYiJianZhu3=Root.transform.Find("ZhanYiItem3/ZhanYiJianZhu3").gameObject;
            ZhanYiMing3=Root.transform.Find("ZhanYiItem3/ZhanYiMing3").gameObject;
            JiangLiWuPinShuoMing3=Root.transform.Find("ZhanYiItem3/JiangLiWuPinShuoMing3").gameObject;
            ZhanYiMingDi3=Root.transform.Find("ZhanYiItem3/ZhanYiMingDi3").gameObject;
            ZhanYiItem4=Root.transform.Find("ZhanYiItem4").gameObject;
            XingXingXiao4=Root.transform.Find("ZhanYiItem4/XingXingXiao4").gameObject;
            XuanZhong4=Root.transform.Find("ZhanYiItem4/ZhanYiJianZhu4/XuanZhong4").gameObject;
            txt_ZhanYiGuanQiaShu4=Root.transform.Find("ZhanYiItem4/txt_ZhanYiGuanQiaShu4").gameObject;
            ZhanYiJianZhu4=Root.transform.Find("ZhanYiItem4/ZhanYiJianZhu4").gameObject;
            ZhanYiMing4=Root.transform.Find("ZhanYiItem4/ZhanYiMing4").gameObject;
            JiangLiWuPinShuoMing4=Root.transform.Find("ZhanYiItem4/JiangLiWuPinShuoMing4").gameObject;
            ZhanYiMingDi4=Root.transform.Find("ZhanYiItem4/ZhanYiMingDi4").gameObject;
            ZhanYiItem5=Root.transform.Find("ZhanYiItem5").gameObject;
            XingXingXiao5=Root.transform.Find("ZhanYiItem5/XingXingXiao5").gameObject;
            XuanZhong5=Root.transform.Find("ZhanYiItem5/ZhanYiJianZhu5/XuanZhong5").gameObject;
            txt_ZhanYiGuanQiaShu5=Root.transform.Find("ZhanYiItem5/txt_ZhanYiGuanQiaShu5").gameObject;
            ZhanYiJianZhu5=Root.transform.Find("ZhanYiItem5/ZhanYiJianZhu5").gameObject;
            ZhanYiMing5=Root.transform.Find("ZhanYiItem5/ZhanYiMing5").gameObject;
            JiangLiWuPinShuoMing5=Root.transform.Find("ZhanYiItem5/JiangLiWuPinShuoMing5").gameObject;
            ZhanYiMingDi5=Root.transform.Find("ZhanYiItem5/ZhanYiMingDi5").gameObject;
            ZhanYiItem6=Root.transform.Find("ZhanYiItem6").gameObject;
            XingXingXiao6=Root.transform.Find("ZhanYiItem6/XingXingXiao6").gameObject;
            XuanZhong6=Root.transform.Find("ZhanYiItem6/ZhanYiJianZhu6/XuanZhong6").gameObject;
            txt_ZhanYiGuanQiaShu6=Root.transform.Find("ZhanYiItem6/txt_ZhanYiGuanQiaShu6").gameObject;
            ZhanYiJianZhu6=Root.transform.Find("ZhanYiItem6/ZhanYiJianZhu6").gameObject;
            ZhanYiMing6=Root.transform.Find("ZhanYiItem6/ZhanYiMing6").gameObject;
            JiangLiWuPinShuoMing6=Root.transform.Find("ZhanYiItem6/JiangLiWuPinShuoMing6").gameObject;
            ZhanYiMingDi6=Root.transform.Find("ZhanYiItem6/ZhanYiMingDi6").gameObject;
            // The effect and the cost label below both sit under ZhanYiTiaoZhan/Animation.
            ZhanYiTiaoZhan=Root.transform.Find("ZhanYiTiaoZhan").gameObject;
            ZhanYiTiaoZhanTeXiao=Root.transform.Find("ZhanYiTiaoZhan/Animation/TiaoZhanTeXiao").gameObject;
            // The stored object is the child named UILabel, not the label component itself.
            TiaoZhanCostLabel=Root.transform.Find("ZhanYiTiaoZhan/Animation/UILabel").gameObject;
            // Reward entries are assigned here in numeric order, 1 through 5.
            ZhanYiLanDi=Root.transform.Find("ZhanYiLanDi").gameObject;
            JiangLi1=Root.transform.Find("ZhanYiLanDi/JiangLi1").gameObject;
            txt_MiaoShu1=Root.transform.Find("ZhanYiLanDi/JiangLi1/txt_MiaoShu1").gameObject;
            WuPinKuang1=Root.transform.Find("ZhanYiLanDi/JiangLi1/WuPinKuang1").gameObject;
            WuPinTuBiao1=Root.transform.Find("ZhanYiLanDi/JiangLi1/WuPinTuBiao1").gameObject;
            JiangLi2=Root.transform.Find("ZhanYiLanDi/JiangLi2").gameObject;
            txt_MiaoShu2=Root.transform.Find("ZhanYiLanDi/JiangLi2/txt_MiaoShu2").gameObject;
            WuPinKuang2=Root.transform.Find("ZhanYiLanDi/JiangLi2/WuPinKuang2").gameObject;
            WuPinTuBiao2=Root.transform.Find("ZhanYiLanDi/JiangLi2/WuPinTuBiao2").gameObject;
            JiangLi3=Root.transform.Find("ZhanYiLanDi/JiangLi3").gameObject;
            txt_MiaoShu3=Root.transform.Find("ZhanYiLanDi/JiangLi3/txt_MiaoShu3").gameObject;
            WuPinKuang3=Root.transform.Find("ZhanYiLanDi/JiangLi3/WuPinKuang3").gameObject;
            WuPinTuBiao3=Root.transform.Find("ZhanYiLanDi/JiangLi3/WuPinTuBiao3").gameObject;
            JiangLi4=Root.transform.Find("ZhanYiLanDi/JiangLi4").gameObject;
            txt_MiaoShu4=Root.transform.Find("ZhanYiLanDi/JiangLi4/txt_MiaoShu4").gameObject;
            WuPinKuang4=Root.transform.Find("ZhanYiLanDi/JiangLi4/WuPinKuang4").gameObject;
            WuPinTuBiao4=Root.transform.Find("ZhanYiLanDi/JiangLi4/WuPinTuBiao4").gameObject;
            JiangLi5=Root.transform.Find("ZhanYiLanDi/JiangLi5").gameObject;
            txt_MiaoShu5=Root.transform.Find("ZhanYiLanDi/JiangLi5/txt_MiaoShu5").gameObject;
            WuPinKuang5=Root.transform.Find("ZhanYiLanDi/JiangLi5/WuPinKuang5").gameObject;
            WuPinTuBiao5=Root.transform.Find("ZhanYiLanDi/JiangLi5/WuPinTuBiao5").gameObject;
            ZhuanShuWuJiangHeCheng=Root.transform.Find("ZhuanShuWuJiangHeCheng").gameObject;
            // GuanQiaLiangShi and its label are resolved through the unstored JiangLiDiTiao
            // parent.
            GuanQiaLiangShi=Root.transform.Find("JiangLiDiTiao/GuanQiaLiangShi").gameObject;
            txt_GuanQiaLiangShiShu=Root.transform.Find("JiangLiDiTiao/txt_GuanQiaLiangShiShu").gameObject;
            // The two labels that follow are children of ZhanYiMingDa, found by extending this
            // path.
            ZhanYiMingDa=Root.transform.Find("ZhanYiMingDi/ZhanYiMingDa").gameObject;
            txt_TuiJianZhanLi=Root.transform.Find("ZhanYiMingDi/ZhanYiMingDa/txt_TuiJianZhanLi").gameObject;
            txt_ZhanYiGuanQiaShuDa=Root.transform.Find("ZhanYiMingDi/ZhanYiMingDa/txt_ZhanYiGuanQiaShuDa").gameObject;
        }

        #endregion
    }
}
