/*
 * Shows one robbery target in the mine screen: its name, reward, fight value, up to five heroes,
 * and either the free target changes left or the energy cost once they run out. Awake caches the
 * widgets, binds the hero slots, renders FactoryMgr's current robee and subscribes to
 * SGetFactoryRobeeEvent, so each change-target reply redraws the panel. onShow with a param
 * redraws from that param instead. Robbing sends CFactoryRob, and the one-shot SFactoryRob reply
 * sets the battle context, opens the formation panel and tears this view down.
 */
using GameServer.Proto.Protocol.Factory;
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Factory;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;

namespace Assets.Scripts.KuangChang
{
    public class KuangChangHeist : View
    {
        private GameObject Root;
        private GameObject _btnClose;
        private GameObject _TargetFormat;
        private GameObject _btnHeist;
        
        private GameObject _ltargetName;
        private GameObject _ltargetFormat;
        private GameObject _lfreeTimes;
        private GameObject _lfreeTimesLeft;
        private GameObject _lfreeTimesTotal;
        private GameObject _lCostNeed;
        private GameObject _lCostNeedValue;
        private GameObject _lCostNeedIcon;
        private GameObject _lreward;
        private GameObject _ltargetSkill;
        private GameObject _btnChangeTarget;

        /// <summary>
        /// The target currently shown. UpdatePanelInfo sets it, and the rob request and its reply
        /// read RobeeId and fight value from it.
        /// </summary>
        private SGetFactoryRobee _mFactoryRobee;

        private SGetFactoryRobee heistParamData;

        /// <summary>
        /// Five hero slots matching the TargetFormat grid; UpdatePanelInfo shows or hides each
        /// slot.
        /// </summary>
        private TargetFormat[] targetFormat = new TargetFormat[5];

        protected override void onInit()
        {
        }

        protected override void onDestroy()
        {
            // OnClickClose also removes this handler, and removing a delegate that is no longer
            // subscribed is a no-op in C#.
            EventRemove();
        }

        protected override void Awake()
        {
            base.Awake();
            this.Root = this.gameObject;
            ViewManager.GetInstance().addView(this);
            this._btnClose = this.Root.FindChildGameObject("btn_Close");
            this._TargetFormat = this.Root.FindChildGameObject("TargetFormat");
            this._btnHeist = this.Root.FindChildGameObject("btn_Heist");
            this._ltargetName = this.Root.FindChildGameObject("L_TargetName");
            this._ltargetFormat = this.Root.FindChildGameObject("TargetFormat");
            this._lfreeTimes = this.Root.FindChildGameObject("L_FreeTimeLeft");
            this._lfreeTimesLeft = this._lfreeTimes.FindChildGameObject("L_Value");
            this._lfreeTimesTotal = this._lfreeTimes.FindChildGameObject("L_Total");
            this._lCostNeed = this.Root.FindChildGameObject("L_CostNeed");
            this._lCostNeedValue = this._lCostNeed.FindChildGameObject("L_Value");
            this._lCostNeedIcon = this._lCostNeed.FindChildGameObject("Icon");
            this._lreward = this.Root.FindChildGameObject("L_Reward/L_Value");
            this._ltargetSkill = this.Root.FindChildGameObject("L_TargetSkill/L_Value");
            this._btnChangeTarget = this.Root.FindChildGameObject("btn_ChangeTarget");
            // Slot i is bound to child i of the grid, so the grid must have at most five children
            // or the array index overflows.
            for (int i = 0; i < this._ltargetFormat.transform.childCount; i++)
            {
                this.targetFormat[i].parent = this._ltargetFormat.transform.GetChild(i).gameObject;
                this.targetFormat[i].headIcon = this.targetFormat[i].parent.FindChildGameObject("Head");
                this.targetFormat[i].name = this.targetFormat[i].parent.FindChildGameObject("txt_MingZi");
                this.targetFormat[i].quality = this.targetFormat[i].parent.FindChildGameObject("TouXiangKuang");
                this.targetFormat[i].level = this.targetFormat[i].parent.FindChildGameObject("txt_Level");
                this.targetFormat[i].starsLevel = this.targetFormat[i].parent.FindChildGameObject("StarsGrid");
            }
            // The default data is whatever robee FactoryMgr last stored; a non-null param passed
            // to onShow replaces it.
            this.heistParamData = FactoryMgr.Instance.FactoryRobeeInfo;
            AddButtonEvent();
            EventResgit();
            UpdatePanelInfo(heistParamData);
            // This runs after UpdatePanelInfo, so the daily free-change count overrides the
            // RestChangeRobeeCount text just written to the same label.
            this._lfreeTimesLeft.GetComponent<UILabel>().text = FactoryMgr.Instance.FactoryInfo.DailyFreeChangeRobeeTimes.ToString();
        }


        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param keeps the data drawn in Awake; the revenge panel passes an
            // SGetFactoryRobee built from its reply.
            if (param != null)
            {
                this._mFactoryRobee = (SGetFactoryRobee)(param);
                this.UpdatePanelInfo(this._mFactoryRobee);
            }
        }

        //添加事件
        private void AddButtonEvent()
        {
            UIEventListener.Get(this._btnClose).onClick = this.OnClickClose;
            UIEventListener.Get(this._btnHeist).onClick = this.OnClickRob;
            UIEventListener.Get(this._btnChangeTarget).onClick = this.OnClickChangeTarget;
        }
        //事件删除
        private void EventRemove()
        {
            FactoryMgr.Instance.SGetFactoryRobeeEvent -= OnChangeTargetSBack;
        }
        //事件注册
        private void EventResgit()
        {
            FactoryMgr.Instance.SGetFactoryRobeeEvent += OnChangeTargetSBack;
        }

        /// <summary>
        /// When RestChangeRobeeCount is 0, the free-times line is hidden and the cost line shows
        /// the energy cost; otherwise the reverse happens. For example, 2 changes left shows "2"
        /// beside "/" plus the daily free total. Heroes fill slots 0 to Count-1 and the remaining
        /// slots up to 4 are hidden, so 3 heroes show slots 0-2 and hide slots 3 and 4. A Count
        /// above 5 overruns the array. Reposition then re-lays out the grid after the slots change
        /// visibility.
        /// </summary>
        private void UpdatePanelInfo(SGetFactoryRobee heistData)
        {
            this._mFactoryRobee = heistData;
            this._ltargetName.GetComponent<UILabel>().text = heistData.RobeeName;
            this._lfreeTimes.SetActive(!(heistData.RestChangeRobeeCount == 0));
            this._lfreeTimesTotal.GetComponent<UILabel>().text = "/" + Consts.DailyChangeRoberFreeTimes.ToString();

            this._lfreeTimesLeft.GetComponent<UILabel>().text = heistData.RestChangeRobeeCount.ToString();
            this._lCostNeed.SetActive(heistData.RestChangeRobeeCount == 0);
            // activeSelf reflects the SetActive call just above, so the cost text is written only
            // when the free changes are used up.
            if (this._lCostNeed.activeSelf)
            {
                this._lCostNeedValue.GetComponent<UILabel>().text = Consts.ChangeRoberCostEnergy.ToString();
            }
            this._lreward.GetComponent<UILabel>().text = heistData.RobGainAmount.ToString();
            this._ltargetSkill.GetComponent<UILabel>().text = heistData.RobeeFightValue.ToString();
            for (int i = 0; i < heistData.RobeeHeros.Count; i++)
            {
                // Each hero's CfgId keys the HeroCfg table, which supplies the name, head sprite,
                // quality frame and star count; the level comes from the server data.
                int heroId = (heistData.RobeeHeros[i].CfgId);
                var heroInfo = CfgGenericity<HeroCfg>.Get(heroId);
                this.targetFormat[i].parent.SetActive(true);
                this.targetFormat[i].name.GetComponent<UILabel>().text = CfgGenericity<HeroCfg>.Get(heroId).Name;
                this.targetFormat[i].level.GetComponent<UILabel>().text = heistData.RobeeHeros[i].Level.ToString();
                SetUiSpriteName(this.targetFormat[i].headIcon.GetComponent<UISprite>(), heroInfo.HeroModelCfg.headAtlas, heroInfo.HeroModelCfg.headSprite);
                SetHeroQualityFrme(this.targetFormat[i].quality.GetComponent<UISprite>(), heroInfo.Quality);
                ShowStarsLevel(this.targetFormat[i].starsLevel.GetComponent<UIGrid>(), CfgGenericity<HeroCfg>.Get(heroId).StarLevel);
                Common.ShowTextAsPinZhi(this.targetFormat[i].name.GetComponent<UILabel>(), CfgGenericity<HeroCfg>.Get(heroId).Name, CfgGenericity<HeroCfg>.Get(heroId).Quality);
            }
            for (int i = heistData.RobeeHeros.Count; i < 5; i++)
            {
                this.targetFormat[i].parent.SetActive(false);
            }
            this._ltargetFormat.GetComponent<UIGrid>().Reposition();
        }

        private void OnClickClose(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();
            EventRemove();
            ViewManager.GetInstance().Destroy<KuangChangHeist>();
            ViewManager.GetInstance().ShowView<KuangChangPanel>();
        }

        /// <summary>
        /// When CheckRobTimesEnough fails, this shows a tip and sends nothing. Otherwise it sends
        /// the rob request for the shown target and subscribes for the reply.
        /// </summary>
        private void OnClickRob(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();
            if (!(FactoryMgr.Instance.CheckRobTimesEnough()))
            {
                string msgContent = "矿场每日免费掠夺次数不足！";
                List<string> tips = new List<string>();
                tips.Add(msgContent);
                Common.ShowMany(tips);
                GameDebug.LogError("--->KuangChangHeist.OnClickRob.ERROR!");
                return;
            }
            else
            {
                CFactoryRob robFactoryData = new CFactoryRob()
                                             {
                                                 RobFactoryType = GameServer.Proto.Commom.EnumRobFactoryType.NORMAL,
                                                 RobeeId = this._mFactoryRobee.RobeeId,
                                             };
                FactoryMgr.Instance.RequestRobFacory(robFactoryData);
                // OnSFactoryRob removes this subscription itself on the first reply it receives.
                FactoryMgr.Instance.SRequestFactoryRobEvent += OnSFactoryRob;
            }
        }

        /// <summary>
        /// With free changes left, the new target is requested at once. Otherwise a confirm box
        /// asks about spending energy and runs the same request on confirm. The reply arrives
        /// through OnChangeTargetSBack.
        /// </summary>
        private void OnClickChangeTarget(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();
            if (FactoryMgr.Instance.CheckChangeRobTimesEnough())
            {
                RandomChangeTargeRequest();
            }
            else
            {
                MsgAlert.MessageBoxShort.Show("今天免费次数已用完，是否使用体力？", RandomChangeTargeRequest);
            }
        }

        private void OnChangeTargetSBack(SGetFactoryRobee obj)
        {
            UpdatePanelInfo(obj);
        }

        private void OnSFactoryRob(SFactoryRob FactoryRob)
        {
            FactoryMgr.Instance.SRequestFactoryRobEvent -= OnSFactoryRob;
            // Stores the target id and the RobFactory battle type on BattleMgr's shared context
            // before the formation panel opens.
            var contextFactory = new RobFactoryBattleContext()
                                 {
                                     RobeeId = this._mFactoryRobee.RobeeId
                                 };
            BattleMgr.Instance.Context.UserData = contextFactory;
            BattleMgr.Instance.Context.Type = BattleContext.BattleType.RobFactory;
            // The formation panel gets the target's id and fight value. After it opens, this view
            // is destroyed and KuangChangPanel is hidden rather than destroyed.
            BuZhenContext paramData = new BuZhenContext();
            paramData.Type = BuZhenContext.BuZhenType.RobFactory;
            paramData.PlayerId = this._mFactoryRobee.RobeeId;
            paramData.ZhanLi = this._mFactoryRobee.RobeeFightValue;
            ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(-1, paramData);
            ViewManager.GetInstance().Destroy<KuangChangHeist>();
            ViewManager.GetInstance().GetView<KuangChangPanel>().SetVisible(false);
        }

        private string GetManagmentHeroIcon(int heroID)
        {
            // An id of 0 returns an empty string without a HeroCfg lookup.
            if (heroID == 0)
            {
                return String.Empty;
            }
            string iconID = CfgGenericity<HeroCfg>.Get(heroID).HeroModelCfg.headSprite;
            return iconID;
        }

        private void RandomChangeTargeRequest()
        {
            // ChangeRobee set to true asks for a new target for this role; the reply comes on
            // SGetFactoryRobeeEvent and redraws the panel.
            FactoryMgr.Instance.GetFactoryRobee(new CGetFactoryRobee()
                                                {
                                                    ChangeRobee = true,
                                                    RoleId = RoleMgr.Instance.RoleId
                                                });
        }
    }

}
