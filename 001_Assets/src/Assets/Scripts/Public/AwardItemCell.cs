/*
 * Renders one reward entry from an AwardItem. Awake finds the child objects by name, hides the
 * shadow, quantity and flag labels, makes sure Star has a StarSet, and gives the frame a box
 * collider wired to a click handler. FillAward reruns Awake, stores the item's type, config id and
 * amount, and then sets the quality frame and icon sprites. It keeps the quantity hidden, shows a
 * flag or level label, and sets the star count. Clicking the frame opens an AwardTipsPanel that
 * carries the item and the anchorPoint.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using Assets.Scripts.Equipment;
using Assets.Scripts.Tips;
using Assets.Scripts.Audio;

namespace Assets.Scripts.Public
{
    public class AwardItemCell  : MonoBehaviour
    {
        public GameObject Root;
        public GameObject WuPingKuang;
        public GameObject PingZhiKuang;
        public GameObject Icon;
        public GameObject txt_ShuLiang;
        public GameObject txt_Flag;
        public GameObject Star;
        public GameObject shadow;

        /// <summary>
        /// FillAward sets these before the Show methods run, and ShowFlagOrLevel and ShowStar
        /// branch on the stored type and config id.
        /// </summary>
        private AwardItem _mAwardItem;
        private EnumRewardType _mAwardType;
        private int _mCfgId;
        private int _mNum;

        /// <summary>
        /// Passed as the tips context's parentTransform when the frame is clicked.
        /// </summary>
        public Transform anchorPoint;
        void Awake()
        {
            Root = gameObject;

            // Every child except Shadow is required: Find returns null for a missing one, and
            // reading .gameObject then throws.
            WuPingKuang = Root.transform.Find("WuPingKuang").gameObject;
            PingZhiKuang = Root.transform.Find("PingZhiKuang").gameObject;
            Icon = Root.transform.Find("Icon").gameObject;
            txt_ShuLiang = Root.transform.Find("txt_ShuLiang").gameObject;
            if(Root.transform.Find("Shadow") !=null)
            {
                shadow = Root.transform.Find("Shadow").gameObject;
            }
            // This null check also covers a shadow assigned beforehand when no Shadow child
            // exists.
            if (shadow != null)
            {
                shadow.SetActive(false);
            }
            
            txt_ShuLiang.SetActive(false);
            txt_Flag = Root.transform.Find("txt_Flag").gameObject;
            txt_Flag.SetActive(false);
            Star = Root.transform.Find("Star").gameObject;
            View.AddComponentIfNotExist<StarSet>(Star);

            // Gives the frame a box collider at depth -2 so it can receive clicks, then makes sure
            // that collider is enabled.
            int depth = -2;
            var bc = View.AddUiBoxCollider(WuPingKuang, depth);
            bc.GetComponent<BoxCollider>().enabled = true;

            // Assigned with = rather than +=, so the extra Awake run from FillAward replaces the
            // handler instead of stacking a second one.
            UIEventListener.Get(WuPingKuang).onClick = OnClickItem;
        }

        public void FillAward(AwardItem awardItem)
        {
            // Rerun so the lookups exist even when the object was inactive and Unity has not yet
            // called Awake, and so each fill starts from hidden labels.
            Awake();

            _mAwardItem = awardItem;
            _mAwardType = awardItem.AwardType;
            _mCfgId = awardItem.CfgId;
            _mNum = awardItem.AwardNum;

            ShowFrameAndIcon(_mAwardItem);
            ShowShuLiang(_mAwardItem);
            ShowFlagOrLevel(_mAwardItem);
            ShowStar(_mAwardItem);
        }

        private void ShowFrameAndIcon(AwardItem awardItem)
        {
            // These defaults stay in effect if the Common helpers leave the ref arguments
            // unchanged.
            string frameAtlasName = "KuangAtlas";
            string frameSpriteName = "ZhuangBei0";
            string iconAtlasName = "HuoBi";
            string iconSpriteName = "YuanBao";

            Common.GetAwardItemFrameAtlasAndSprite(awardItem,ref frameAtlasName, ref frameSpriteName);//品质框及名字
            Common.GetAwardItemAtlasAndSprite(awardItem, ref iconAtlasName, ref iconSpriteName);//icon 图标

            View.SetUISpriteName(PingZhiKuang, frameAtlasName, frameSpriteName, false, false);
            View.SetUISpriteName(Icon, iconAtlasName, iconSpriteName, false, false);
        }

        //显示数量
        private void ShowShuLiang(AwardItem awardItem)
        {
            // This cell always hides the quantity, whatever the amount.
            txt_ShuLiang.SetActive(false);
        }

        private void ShowFlagOrLevel(AwardItem awardItem)
        {
            // The flag text is set for every type but shown only for ship-count and exchange
            // rewards, and the hero and equipment branches below may replace it with a level.
            string flagText = Common.GetAwardItemFlagText(_mAwardItem);
            View.SetLabelText(txt_Flag, flagText);
            if (_mAwardType == EnumRewardType.EnumRewardshipsCount || _mAwardType == EnumRewardType.ExchangeItem)
            {
                txt_Flag.SetActive(true);
            }
            else
            {
                txt_Flag.SetActive(false);
            }

            if (_mAwardType == EnumRewardType.EnumRewardHero)//英雄
            {
                var card = CardsCfg.Get(_mCfgId);
                // Only levels above 1 are shown: InitLevel 3 shows "3", while InitLevel 1 leaves
                // the flag as set above.
                if (card.InitLevel > 1)
                {
                    View.SetLabelText(txt_Flag, "" + card.InitLevel);
                    txt_Flag.SetActive(true);
                }
            }
            if (_mAwardType == EnumRewardType.EnumRewardEquip)//装备
            {
                // The level comes from an equipment instance looked up by config id; if none is
                // found, the flag keeps its earlier state.
                Equipment.Equipment eq = EquipmentMgr.Instance.GetEquipByCfgId(_mCfgId);
                if (eq != null && eq.Level > 1)
                {
                    View.SetLabelText(txt_Flag, "" + eq.Level);
                    txt_Flag.SetActive(true);
                }
            }
        }
        private void ShowStar(AwardItem awardItem)
        {
            // Hidden first so that only the hero and exchange branches below turn the stars on.
            Star.SetActive(false);

            if (_mAwardType == EnumRewardType.EnumRewardHero)
            {
                Star.SetActive(true);

                var card = CardsCfg.Get(_mCfgId);
                int starLevel = card.StarLevel;

                Star.GetComponent<StarSet>().SetNum(starLevel);
            }//exchange hero ,star shows
            else if (_mAwardType == EnumRewardType.ExchangeItem)
            {
                Star.SetActive(true);

               var _rewardItemCfg = GoodsCfg.Get(_mCfgId);

                // For an exchange item the hero comes from lstSynthetic index 1, so the list needs
                // at least two entries, and that hero's star level is shown.
                int cardid = _rewardItemCfg.lstSynthetic[1];

                var card = CardsCfg.Get(cardid);
                int starLevel = card.StarLevel;

                Star.GetComponent<StarSet>().SetNum(starLevel);
            }
        }

        private void OnClickItem(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            var context = new AwardTipsContext()
            {
                AwardItem = this._mAwardItem,
                ClickedTrans=go.transform,
                parentTransform = anchorPoint
            };
            // If the frame is clicked before FillAward has run, the context carries a null
            // AwardItem.
            ViewManager.Ins.ShowView<AwardTipsPanel>(400, context);
        }

        public Vector2 GetItemSize()
        {
            // Measures only the WuPingKuang frame sprite, not the root object.
            return new Vector2(WuPingKuang.GetComponent<UISprite>().width, WuPingKuang.GetComponent<UISprite>().height);
        }
    }
}
