/*
 * Holds references to the children of the tip panel prefab, plus the data that fills them. Init
 * looks up each child by a fixed path under the given root. TiShiKuangPanel calls Init in Awake
 * and arranges the results into per-layout lists and slot tables. The context supplies one
 * description string and a list of icon-and-number entries whose count picks the layout.
 */
using System.Collections.Generic;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.MsgAlert
{
    public class TiShiKuang
    {
        public GameObject Root;
        public GameObject RootObj;
        /// <summary>
        /// Background object; TiShiKuangPanel closes when it is clicked.
        /// </summary>
        public GameObject BeiTelvarel;
        /// <summary>
        /// LeiXingN is the layout for N entries: txt_ShuoMingN is its text, and SpriteNk and
        /// txt_NumberNk are its k-th icon and number; LeiXing0 has only the text.
        /// </summary>
        public GameObject LeiXing0;
        public GameObject txt_ShuoMing0;
        public GameObject LeiXing3;
        public GameObject Sprite31;
        public GameObject Sprite33;
        public GameObject txt_ShuoMing3;
        public GameObject txt_Number31;
        public GameObject txt_Number33;
        public GameObject txt_Number32;
        public GameObject Sprite32;
        public GameObject LeiXing2;
        public GameObject Sprite21;
        public GameObject txt_ShuoMing2;
        public GameObject txt_Number21;
        public GameObject txt_Number22;
        public GameObject Sprite22;
        public GameObject LeiXing1;
        public GameObject Sprite11;
        public GameObject txt_ShuoMing1;
        public GameObject txt_Number11;
        public GameObject ShowImageDiTu;
        public GameObject ShowImageQisnSe;

        /// <summary>
        /// Every path must exist under root, otherwise .gameObject throws on the null result of
        /// Find.
        /// </summary>
        public void Init(GameObject root)
        {
            Root = root;
            RootObj = Root.transform.Find("RootObj").gameObject;
            BeiTelvarel = Root.transform.Find("BeiTelvarel").gameObject;
            LeiXing0 = Root.transform.Find("RootObj/LeiXing0").gameObject;
            txt_ShuoMing0 = Root.transform.Find("RootObj/LeiXing0/txt_ShuoMing0").gameObject;
            LeiXing3 = Root.transform.Find("RootObj/LeiXing3").gameObject;
            Sprite31 = Root.transform.Find("RootObj/LeiXing3/Sprite31").gameObject;
            Sprite33 = Root.transform.Find("RootObj/LeiXing3/Sprite33").gameObject;
            txt_ShuoMing3 = Root.transform.Find("RootObj/LeiXing3/txt_ShuoMing3").gameObject;
            txt_Number31 = Root.transform.Find("RootObj/LeiXing3/txt_Number31").gameObject;
            txt_Number33 = Root.transform.Find("RootObj/LeiXing3/txt_Number33").gameObject;
            txt_Number32 = Root.transform.Find("RootObj/LeiXing3/txt_Number32").gameObject;
            Sprite32 = Root.transform.Find("RootObj/LeiXing3/Sprite32").gameObject;
            LeiXing2 = Root.transform.Find("RootObj/LeiXing2").gameObject;
            Sprite21 = Root.transform.Find("RootObj/LeiXing2/Sprite21").gameObject;
            txt_ShuoMing2 = Root.transform.Find("RootObj/LeiXing2/txt_ShuoMing2").gameObject;
            txt_Number21 = Root.transform.Find("RootObj/LeiXing2/txt_Number21").gameObject;
            txt_Number22 = Root.transform.Find("RootObj/LeiXing2/txt_Number22").gameObject;
            Sprite22 = Root.transform.Find("RootObj/LeiXing2/Sprite22").gameObject;
            LeiXing1 = Root.transform.Find("RootObj/LeiXing1").gameObject;
            Sprite11 = Root.transform.Find("RootObj/LeiXing1/Sprite11").gameObject;
            txt_ShuoMing1 = Root.transform.Find("RootObj/LeiXing1/txt_ShuoMing1").gameObject;
            txt_Number11 = Root.transform.Find("RootObj/LeiXing1/txt_Number11").gameObject;
            ShowImageDiTu = Root.transform.Find("RootObj/ShowImageDiTu").gameObject;
            ShowImageQisnSe = Root.transform.Find("RootObj/ShowImageQisnSe").gameObject;
        }
    }

    public class TiShiKuangContext
    {
        public string ShuoMing;
        /// <summary>
        /// Its Count, from 0 to 3, picks LeiXing0 to LeiXing3, and entry k fills that layout's k-th
        /// icon and number.
        /// </summary>
        public List<TiShi> TiShisList;

        public class TiShi
        {
            public string Atlas;
            public string Sprite;
            public int Number;
        }
    }
}
