/*
 * Fills one reward cell of a pick result from a LotteryItem. Init binds the cell's child objects,
 * stores the item and hooks a press handler. ShowPickItemInfo then looks up hero or goods config
 * to set the frame, icon, name, stars and amount. Child references come from fixed paths under the
 * cell, so the prefab must contain Icon, Flag/Text, Amount/Value, Frame, Name and Stars.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Drunkery;
using Assets.Scripts.MsgAlert;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// A plain pair of flags; nothing in this file reads them.
    /// </summary>
    public class PickHeroContext
    {
        public bool IsGaoJi;
        public bool IsTenTime;
    }

    // 显示的物品
    public class PickItemInfoCell : MonoBehaviour
    {
        GameObject _mRoot;
        public GameObject Icon;
        public GameObject Flag;
        public GameObject Text;
        public GameObject Amount;
        public GameObject Value;
        public GameObject Frame;
        public GameObject Name;
        public GameObject Star;

        private LotteryItem _mLotteryItem;

        private bool _mIsTenTimePick;

        private void Awake()
        {
            FindObjs();
        }

        /// <summary>
        /// Overwrites the public fields with children found by path, so any values assigned in the
        /// Inspector are replaced; a missing path makes the .gameObject access throw.
        /// </summary>
        private void FindObjs()
        {
            _mRoot = gameObject;
            Icon = _mRoot.transform.Find("Icon").gameObject;
            Flag = _mRoot.transform.Find("Flag").gameObject;
            Text = _mRoot.transform.Find("Flag/Text").gameObject;
            Amount = _mRoot.transform.Find("Amount").gameObject;
            Value = _mRoot.transform.Find("Amount/Value").gameObject;
            Frame = _mRoot.transform.Find("Frame").gameObject;
            Name = _mRoot.transform.Find("Name").gameObject;
            Star = _mRoot.transform.Find("Stars").gameObject;
        }

        public void Init(LotteryItem lotteryItem, bool isTenTimePick)
        {
            // Runs the lookup again so the fields are bound even when Init is called before Unity
            // has invoked Awake, for example on a cell that is still inactive.
            Awake();
            _mLotteryItem = lotteryItem;
            _mIsTenTimePick = isTenTimePick;
            // The handler is attached only while the press delegate is empty, so calling Init
            // again on a reused cell does not add a second OnPressItem.
            if (UIEventListener.Get(gameObject).onPress == null)
            {
                UIEventListener.Get(gameObject).onPress += OnPressItem;
            }

            ShowPickItemInfo();
        }

        #region  ShowPickItemInfo方法相关
        /// <summary>
        /// Starts from a neutral state, with the amount label on and name and stars off, and lets
        /// each branch switch on the parts it needs. An item type that is neither hero nor goods
        /// keeps empty sprite names and only shows the amount.
        /// </summary>
        private void ShowPickItemInfo()
        {
            string frameAtlas = string.Empty;
            string frameSprite = string.Empty;
            string iconAtlas = string.Empty;
            string iconSprite = string.Empty;
            string flagSprite = string.Empty;
            string flagText = string.Empty;

            string name = string.Empty;
            string star = string.Empty;
            Value.SetActive(true);
            Name.SetActive(false);
            Star.SetActive(false);

            if (_mLotteryItem.ItemType == EnumRewardType.RewardTypeHero) // 武将
            {
                cfg.HeroCfg heroCfg = cfg.HeroCfg.Get(_mLotteryItem.ItemCfgId);
                cfg.HeroModelCfg heroModelCfg = HeroModelCfg.Get(heroCfg.ModelId);
                string heroName = heroCfg.Name;
                View.SetLabelText(Name, heroName);
                Name.SetActive(true);
                Value.SetActive(false);
                Flag.SetActive(false);
                Star.SetActive(true);
                Amount.SetActive(false);

                frameAtlas = "KuangAtlas";
                // The frame sprite is built from quality, e.g. Quality 3 gives "WuJiang3" in
                // KuangAtlas; goods below use the same scheme.
                frameSprite = "WuJiang" + heroCfg.Quality;
                iconAtlas = heroModelCfg.headAtlas;
                iconSprite = heroModelCfg.headSprite;
                flagSprite = "Head";
                flagText = "" + heroCfg.StarLevel + "Xing";
                // The StarSet component on Stars draws StarLevel stars.
                Star.transform.GetComponent<StarSet>().SetNum(heroCfg.StarLevel);
            }
            else if (_mLotteryItem.ItemType == EnumRewardType.RewardTypeGoods) // 物品
            {
                Flag.SetActive(true);
                Amount.SetActive(true);
                GoodsCfg goodCfg = cfg.GoodsCfg.Get(_mLotteryItem.ItemCfgId);
                View.SetLabelText(Name, goodCfg.Name);
                Name.SetActive(true);

                frameAtlas = "KuangAtlas";
                frameSprite = "WuJiang" + goodCfg.Quality;
                iconAtlas = goodCfg.atlas;
                iconSprite = goodCfg.Image;
                flagSprite = string.Empty;
                flagText = string.Empty;

                if (_mLotteryItem.IsDnaFromHero)
                {
                    // Reads the second entry of the goods' lstSynthetic list as a hero id, so such
                    // goods need at least two entries there; the alert then names that hero and
                    // the converted amount.
                    int heroId = goodCfg.lstSynthetic[1];
                    HeroCfg heroCfg = HeroCfg.Get(heroId);
                    AlertBox.Show(string.Format("已经获取该英雄，自动转换成{0}个对应英雄{1}的DNA", _mLotteryItem.ItemAmount, heroCfg.Name), true);
                }
            }

            View.SetUISpriteName(Frame, frameAtlas, frameSprite);
            View.SetUISpriteName(Icon, iconAtlas, iconSprite);
            // The amount text is set for every type, even for heroes, whose Amount parent is
            // hidden.
            View.SetLabelText(Value, _mLotteryItem.ItemAmount.ToString());
        }

        #endregion

        private void OnPressItem(GameObject go, bool isPress)
        {
            // Reacts only to the press-down event; on release isPress is false and nothing
            // happens.
            if (isPress)
            {
                AlertBox.Show("物品被按下", 54, 54, 54, 255);
            }
        }


        #region 销毁时

        // 关闭时会执行的
        private void Destroy()
        {
            
        }

        // 销毁时
        public void Release()
        {

        }
        #endregion 

    }
}
