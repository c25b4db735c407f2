/*
 * Carries what MessageBox shows: either a list of text lines, each with an optional atlas and
 * sprite, or one item given by type and config id, plus an optional title sprite with its size and
 * position.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;

namespace Assets.Scripts.MsgAlert
{
    public class MessageBoxContext
    {
        public bool IsShowWuPin;
        public bool IsHaveBiaoTi;
        public string BiaoTiAtlas;
        public string BiaoTiSprite;
        public List<MessageBoxContent> MessageBoxContentList;
        public WuPinContext ItemContext;

        public class MessageBoxContent
        {
            public string Atlas;
            public string Sprite;
            public string TextStr;
        }

        public class WuPinContext
        {
            public HuiZhangGoodsType ItemType;
            public int ItemCfgId;
        }

        /// <summary>
        /// A zero here, or a zero TitlePos, makes MessageBox keep the prefab's value.
        /// </summary>
        public int TitleWidth { get; set; }
        public int TitleHeight { get; set; }
        public Vector3 TitlePos { get; set; }
        public MsgBoxTitleInfo TitleInfo { get; set; }
    }

    public class MsgBoxTitleInfo
    {
        public string Atlas { get; set; }
        public string SpriteName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
