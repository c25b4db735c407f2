/*
 * Lists the heroes the current role has hired out to the clan. UpdatePanel reads the role's hire
 * entries from ClanMgr's clan data, fills one grid slot per entry, then shows one extra empty slot
 * whose button opens the hero exchange panel. Each filled slot has a recall button that sends the
 * slot's card id to ClanMgr. The regain and rent-out events both rebuild the list. A slot's
 * GameObject name carries its card id, or "0" when empty, and the click handlers parse it back
 * from there.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI;

namespace Assets.Scripts.League
{
    public class UILeagueHeroRentPanel : View
    {
        #region [MEMBERS]

        GameObject Root;

        GameObject _btnClose;

        GameObject _listGrid;

        #endregion

        #region [INIT  RELEASE]

        protected override void Awake()
        {
            base.Awake();

            Assets.Scripts.UI.ViewManager.Ins.addView(this);

            Root = gameObject;

            _btnClose = Root.FindChildGameObject("btn_Close");

            // The grid's children are the pre-built slots; this panel never creates slots.
            _listGrid = Root.FindChildGameObject("HeroSentedList/Grid");

            AddButtonEvent();
            // The list is built once here, and after that only the regain and rent-out events
            // refresh it.
            UpdatePanel();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            // Handlers are subscribed while the panel is visible and removed on hide and on
            // destroy.
            EventRegister();
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide(null);
            EventRemove();
        }

        protected override void onDestroy()
        {
            base.onDestroy();
            EventRemove();
        }

        protected override void onInit()
        {
            base.onInit();
        }
        #endregion

        #region LISTEN

        protected void EventRegister()
        {
            Singleton<ClanMgr>.Instance.OnClanRegainEven += OnLeagueRegainEvent;
            Singleton<ClanMgr>.Instance.OnClanRentOutEven += OnLeagueRentOutEvent;
        }

        protected void EventRemove()
        {
            Singleton<ClanMgr>.Instance.OnClanRegainEven -= OnLeagueRegainEvent;
            Singleton<ClanMgr>.Instance.OnClanRentOutEven -= OnLeagueRentOutEvent;
        }
        #endregion

        private void AddButtonEvent()
        {
            // The close button destroys this panel and shows its parent view.
            UIEventListener.Get(_btnClose).onClick = btn => { ViewManager.Ins.DestroyThenShowParent(typeof(UILeagueHeroRentPanel)); };
        }





        /// <summary>
        /// Update Panel
        /// </summary>
        void UpdatePanel()
        {
            // The lookup is indexed by the role id, so the clan data must contain an entry for the
            // current role.
            var itemsHire = Singleton<ClanMgr>.Instance.ClanData.Items[Singleton<Role.RoleMgr>.Instance.RoleId].ItemsHire;
            int heroNumber = 0;
            foreach (var item in itemsHire)
            {
                // Slots are filled from child 0 upward, in the hire collection's enumeration
                // order.
                LoadHeroSlot(_listGrid.transform.GetChild(heroNumber).gameObject, item.Value);
                heroNumber++;
            }
            for (int i = 0; i < _listGrid.transform.childCount; i++)
            {
                // The test i <= heroNumber keeps the filled slots plus exactly one more. For
                // example, 2 entries on a 5-child grid enable children 0, 1 and 2 and hide 3 and
                // 4.
                _listGrid.transform.GetChild(i).gameObject.SetActive(i <= heroNumber);
            }
            // The grid needs more children than there are hire entries. The slot at index
            // heroNumber becomes the empty slot, and passing null hides its HeroInfo and shows
            // only the send button.
            LoadHeroSlot(_listGrid.transform.GetChild(heroNumber).gameObject, null);
            _listGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Load Hero Slot
        /// </summary>
        void LoadHeroSlot(GameObject mitem, GameServer.Proto.Protocol.MsgItemCardSnapshotHire info)
        {
            GameObject heroInfo = mitem.FindChildGameObject("HeroInfo");    // 英雄信息
            GameObject btnSentHero = mitem.FindChildGameObject("btn_SentHero");    // 上阵按钮

            // Exactly one of HeroInfo and the send button is visible in each slot.
            heroInfo.SetActive(info != null);
            btnSentHero.SetActive(info == null);

            // The handler is assigned with =, so rebuilding the list does not stack handlers.
            UIEventListener.Get(btnSentHero).onClick = OnHeroExchange;

            // The empty slot is named "0", which OnHeroExchange then parses as 0.
            if (info == null) { mitem.name = "0"; return; }

            // OnHeroRecall later parses this name back from two levels above its button.
            mitem.name = info.IDCard.ToString();
            UISprite _HeroIcon = heroInfo.FindChildGameObject("HeroIcon/HeroIcon").GetComponent<UISprite>();
            UISprite _Frame = heroInfo.FindChildGameObject("Frame").GetComponent<UISprite>();
            UIGrid _StarGrid = heroInfo.FindChildGameObject("StarGrid").GetComponent<UIGrid>();
            GameObject _btnRecall = heroInfo.FindChildGameObject("btn_HeroRecall");
            UIEventListener.Get(_btnRecall).onClick = OnHeroRecall;
            UILabel _txt_Level = heroInfo.FindChildGameObject("txt_Level").GetComponent<UILabel>();
            UILabel _txt_Name = heroInfo.FindChildGameObject("txt_Name").GetComponent<UILabel>();
            UILabel _txt_HireTimes = heroInfo.FindChildGameObject("txt_HireTimes").GetComponent<UILabel>();
            UILabel _txt_AwardTimes = heroInfo.FindChildGameObject("txt_AwardTimes").GetComponent<UILabel>();
            UILabel _txt_Power = heroInfo.FindChildGameObject("txt_Power").GetComponent<UILabel>();
            UILabel _txt_ClanPointGet = heroInfo.FindChildGameObject("txt_ClanPointGet").GetComponent<UILabel>();

            cfg.HeroCfg heroConfig = cfg.CfgGenericity<cfg.HeroCfg>.Get(info.IDCardConfig);
            View.SetUiSpriteName(_HeroIcon, heroConfig.HeroModelCfg.headAtlas, heroConfig.HeroModelCfg.headSprite);

            View.SetHeroQualityFrme(_Frame, heroConfig.Quality);
            _txt_Level.text = info.Level.ToString();
            ShowStars(_StarGrid, heroConfig.StarLevel);
            // This NGUI colour prefix tints the value after each caption.
            string strTmp = "[3a79ba]";
            _txt_Name.text = Common.GetColorStringAsPinZhi(heroConfig.Quality, heroConfig.Name);
            _txt_HireTimes.text = "被雇佣次数：" + strTmp + info.HireCount;
            _txt_AwardTimes.text = "获得奖励次数：" + strTmp + info.GetRewardCount;
            // Battle power comes from the player's own hero record in HeroMgr, looked up by card
            // id, rather than from the hire snapshot.
            _txt_Power.text = "战斗力：" + strTmp + Singleton<HeroMgr>.Instance.GetHero(info.IDCard).GetHeroProp(GameServer.Proto.Commom.ArmyPropertyType.BattlePower);
            _txt_ClanPointGet.text = "赚取联盟贡献：" + strTmp + info.GetContributionCount;
        }


        /// <summary>
        /// OnHeroExchange
        /// </summary>
        /// <param name="btn"></param>
        void OnHeroExchange(GameObject btn)
        {
            long zhujiangId = 0;
            // This expects the send button to be a direct child of its slot, whose name
            // LoadHeroSlot set. For the empty slot that name is "0", so ZhuJiangId stays 0.
            long.TryParse(btn.transform.parent.name, out zhujiangId);
            var heroInfo = new HeroExchangeInfo2
            {
                FromPanel = FromWhichPanel.LeagueHeroRentPanel,
                ZhuJiangId = zhujiangId
            };
            ViewManager.Ins.ShowView<HeroExchangePanel2>(100, heroInfo);

        }

        /// <summary>
        /// ON HERO RECALL
        /// </summary>
        /// <param name="btn"></param>
        void OnHeroRecall(GameObject btn)
        {
            long idCard = 0;

            // This expects btn_HeroRecall to sit two levels below the slot, under HeroInfo. A
            // parse failure leaves 0, which only logs.
            long.TryParse(btn.transform.parent.parent.name, out idCard);

            if (idCard != 0)
            {
                // The result arrives through OnClanRegainEven, which rebuilds the list.
                Singleton<ClanMgr>.Instance.QuestCClanRegain(idCard);
            }
            else
                Debug.Log(Public.Utils.GetColorLog("英雄ID为0", Color.white));

        }

        /// <summary>
        /// On Hero Rent Out Event
        /// </summary>
        /// <param name="arg"></param>
        void OnLeagueRentOutEvent(object arg)
        {
            UpdatePanel();
        }

        /// <summary>
        /// On Hero Regain
        /// </summary>
        /// <param name="arg"></param>
        void OnLeagueRegainEvent(object arg)
        {
            var info = (GameServer.Proto.Protocol.SClanRegain)arg;

            // The list is rebuilt from ClanMgr's current clan data rather than from the reply.
            UpdatePanel();
        }


        void ShowStars(UIGrid stars, int num)
        {
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                // This enables the first num stars; for example, num 3 on five children shows
                // stars 0 to 2. A num above the child count shows all of them.
                stars.transform.GetChild(i).gameObject.SetActive(i < num);
            }
            stars.Reposition();
        }
    }

}
