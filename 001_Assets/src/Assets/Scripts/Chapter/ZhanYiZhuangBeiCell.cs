/*
 * Drives one drop slot on the panel. InitData binds three child widgets by a suffix of index+1.
 * FillZhuangBei records the drop's type and id, then picks a frame sprite, an icon and a name from
 * the matching config. It also sets this object's click handler. A click opens the tips view for
 * that type at depth 100. EquipUpgradeItem drops get no icon data and no tips.
 */
namespace Assets.Scripts.Chapter
{
    using Assets.Scripts;
    using Assets.Scripts.Audio;
    using Assets.Scripts.Equipment;
    using Assets.Scripts.Resource;
    using Assets.Scripts.Tips;
    using Assets.Scripts.UI;
    using cfg;
    using GameServer.Proto;
    using GameServer.Proto.Commom;
    using System;
    using UnityEngine;

    public class ZhanYiZhuangBeiCell : MonoBehaviour
    {
        public GameObject ZhuangBei;
        public GameObject ZhuangBeiKuang;
        public GameObject ZhuangBeiMiaoShu;
        /// <summary>
        /// Id and type from the latest FillZhuangBei call; OnClickZhuangBei reads them.
        /// </summary>
        private int _mDropObjId;
        private EnumRewardType _mDropObjType;

        private void Awake()
        {
        }

        private void Destroy()
        {
            UIEventListener.Get(base.gameObject).onClick = null;
        }

        public void FillZhuangBei(ZhanYiCfg.DropShow dropShow)
        {
            // Plain assignment replaces any earlier handler, so refilling the slot does not stack
            // calls.
            UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickZhuangBei);
            this._mDropObjType = dropShow.Type;
            this._mDropObjId = dropShow.CfgId;
            string atlas = string.Empty;
            string spr = string.Empty;
            string headAtlas = string.Empty;
            string headSprite = string.Empty;
            string name = string.Empty;
            switch (this._mDropObjType)
            {
                // Cards use a quality frame: quality 3 gives "WuJiang3" in KuangAtlas. The icon
                // comes from the HeroModelCfg named by the card's ModelId.
                case EnumRewardType.Card:
                    string spritePrefix = "WuJiang";
                    string kuangAtlas = "KuangAtlas";
                    CardCfg cardCfg = CardsCfg.Get(this._mDropObjId);
                    HeroModelCfg heroModelCfg = CfgGenericity<HeroModelCfg>.Get(cardCfg.ModelId);
                    int quality = cardCfg.Quality;
                    atlas = kuangAtlas;
                    spr = spritePrefix + quality;
                    headAtlas = heroModelCfg.headAtlas;
                    headSprite = heroModelCfg.headSprite;
                    name = cardCfg.Name;
                    break;

                case EnumRewardType.Equip:
                    EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(this._mDropObjId);
                    atlas = "KuangAtlas";
                    // The equipment frame is "ZhuangBei" followed by the quality, so quality 4
                    // gives "ZhuangBei4".
                    spr = "ZhuangBei" + equipmentCfg.Quality.ToString();
                    headAtlas = equipmentCfg.Icon;
                    headSprite = equipmentCfg.IconName;
                    name = equipmentCfg.Name;
                    break;
                case EnumRewardType.Piece:
                    EquipPieceCfg pieceCfg = CfgGenericity<EquipPieceCfg>.Get(this._mDropObjId);
                    atlas = "WuPinTuBiao";
                    // Pieces use one fixed frame for every quality.
                    spr = "SuiPianKuang";
                    headAtlas = pieceCfg.Icon;
                    headSprite = pieceCfg.IconName;
                    name = pieceCfg.Name;
                    break;
                // For EquipUpgradeItem, and in the default case, all five strings keep their
                // initial empty values, and the three setters below are still called with them.
                case EnumRewardType.EquipUpgradeItem:
                    break;
                default:
                    GameDebug.LogError("--->ZhanYiZhuangBeiCell.FillZhuangBei.zhanYiCfg.ObjType ERROR! zhanYiCfg.ObjType: " + this._mDropObjType);
                    break;
            }
            View.SetUISpriteName(this.ZhuangBeiKuang, atlas, spr);
            View.SetUISpriteName(this.ZhuangBei, headAtlas, headSprite);
            View.SetLabelText(this.ZhuangBeiMiaoShu, name);
        }

        public void InitData(int index)
        {
            // Index 0 finds WuPinTuBiao1, WuPinKuang1 and txt_MiaoShu1 under this object, so the
            // slot's children must use the same number.
            this.ZhuangBei = base.transform.Find("WuPinTuBiao" + (index + 1)).gameObject;
            this.ZhuangBeiKuang = base.transform.Find("WuPinKuang" + (index + 1)).gameObject;
            this.ZhuangBeiMiaoShu = base.transform.Find("txt_MiaoShu" + (index + 1)).gameObject;
        }

        /// <summary>
        /// Picks the tips view by the stored type. Cards use HeroMgr.GetHero and equipment builds a
        /// new Equipment from the id. Pieces look up GoodsCfg with the same id that FillZhuangBei
        /// read from EquipPieceCfg. Each view gets the clicked object's transform.
        /// </summary>
        private void OnClickZhuangBei(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            switch (this._mDropObjType)
            {
                case EnumRewardType.Card:
                {
                    CardTipsInfo userData = new CardTipsInfo
                    {
                        CardInfo = Singleton<HeroMgr>.Instance.GetHero(this._mDropObjId),
                        ClickedTrans = go.transform
                    };
                    ViewManager.GetInstance().ShowView<WuJiangTips>(100, userData, false);
                    break;
                }
                case EnumRewardType.Equip:
                {
                    EquipTipsInfo equipTipsInfo = new EquipTipsInfo();
                    equipTipsInfo.EuipInfo = new Assets.Scripts.Equipment.Equipment(this._mDropObjId);
                    equipTipsInfo.ClickedTrans = go.transform;
                    ViewManager.GetInstance().ShowView<EquipTips>(100, equipTipsInfo, false);
                    break;
                }
                case EnumRewardType.Piece:
                {
                    EquipPieceTipsInfo pieceTipsInfo = new EquipPieceTipsInfo();
                    pieceTipsInfo.PieceCfg = CfgGenericity<GoodsCfg>.Get(this._mDropObjId);
                    pieceTipsInfo.ClickedTrans = go.transform;
                    ViewManager.GetInstance().ShowView<EquipPieceTips>(100, pieceTipsInfo, false);
                    break;
                }
                case EnumRewardType.EquipUpgradeItem:
                    break;

                default:
                    GameDebug.LogError("--->ZhanYiZhuangBeiCell.FillZhuangBei.zhanYiCfg.ObjType ERROR! zhanYiCfg.ObjType: " + this._mDropObjType);
                    break;
            }
        }

        private void Start()
        {
        }
    }
}
