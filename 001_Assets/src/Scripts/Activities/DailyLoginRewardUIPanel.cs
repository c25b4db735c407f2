/*
 * Shows today's daily login rewards and lets the player claim them. Rewards come from the
 * DailyLoginRewardCfg whose DayOfWeek matches the local clock. Each reward gets a clone of a
 * hidden template cell, and tapping a cell shows its tips. The claim button sends a request to the
 * server, and the reply arrives through ActivitiesMgr.OnSPickDailyLogin, which greys the button
 * and lists the rewards. Camera rotation is off while the panel is open and is turned back on when
 * it closes or is destroyed.
 */
namespace Assets.Scripts.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Audio;
    using cfg;
    using GameServer.Proto.Commom;
    using GameServer.Proto.Protocol;
    using GameServer.Proto.Protocol.Activities;
    using MsgAlert;
    using NetMsg;
    using NetMsg.Online;
    using Public;
    using Resource;
    using Tips;
    using UI;
    using UnityEngine;

    public class DailyLoginRewardUIPanel : View
    {
        private GameObject _closeBtn;
        private GameObject _pickBtn;
        private GameObject _copy;
        private Transform _container;
        /// <summary>
        /// Pairs a spawned cell with its reward so OnItemClick can find the reward for a tapped
        /// object.
        /// </summary>
        private class ItemInfo
        {
            public GameObject obj;
            public AwardItem reward;
        }

        private List<ItemInfo> _rewards; 

        private void Find()
        {
            _copy = transform.FindChild("Copy").gameObject;
            _container = transform.FindChild("Container");
            _closeBtn = transform.FindChild("BtnClose").gameObject;
            _pickBtn = transform.FindChild("BtnPick").gameObject;
            // If the reward was already claimed, the button is greyed at once, before any listener
            // is attached.
            if (Singleton<ActivitiesMgr>.Instance.IsDailyLoginRewardPicked)
            {
                SetBtnGrey();
            }
        }

        private void Init()
        {
            _rewards = new List<ItemInfo>();
            // DayOfWeek uses the device's local time. With no matching config no cells are built,
            // but both buttons are still wired.
            var cfg = CfgGenericity<DailyLoginRewardCfg>.GetAllList().Find(s => s.DayOfWeek == DateTime.Now.DayOfWeek);
            if (cfg != null)
            cfg.Rewards.ForEach(s =>
            {
                _rewards.Add(FillCell(s));
            });
            _copy.SetActive(false);
            _pickBtn.gameObject.AttachButtonAnimation(new List<EventDelegate>() //加事件监听
            {
                new EventDelegate(OnClick),
            });
            _closeBtn.gameObject.AttachButtonAnimation(new List<EventDelegate>() //加事件监听
            {
                new EventDelegate(OnClose),
            });
        }

        private ItemInfo FillCell(AwardItem reward)
        {
            var item = new ItemInfo();
            var obj = Instantiate(_copy) as GameObject;
            // On a failed clone the method returns null, and Init adds that null to the list.
            if (obj == null) return null;
            var icon = obj.transform.FindChild("Icon").GetComponent<UISprite>();
            var numLabel = obj.transform.FindChild("Label").GetComponent<UILabel>();
            // Card rewards leave the template's label text unchanged; every other type shows its
            // amount.
            if (reward.AwardType != EnumRewardType.CARD)
            {
                numLabel.text = reward.AwardNum.ToString();
            }
            string atlas;
            string sprite;
            SetSprite(reward.AwardType, reward.CfgId, out atlas, out sprite);
            icon.atlas = ViewManager.GetInstance().GetAtlas(atlas);
            icon.spriteName = sprite;
            obj.transform.parent = _container;
            item.obj = obj;
            item.reward = reward;
            UIEventListener.Get(obj).onClick += OnItemClick;
            return item;
        }

        private void OnItemClick(GameObject obj)
        {
            var item = _rewards.Find(s => s.obj == obj);
            if (item == null) return;
            TipsFactory.ShowTips(item.reward, obj);
        }

        /// <summary>
        /// Marks the button as claimed by swapping its sprite within the same atlas and removing
        /// the press animation; the click delegate from Init stays attached.
        /// </summary>
        private void SetBtnGrey()
        {
            var anim = _pickBtn.transform.FindChild("Animation/UISlicedSprite").GetComponent<UISprite>();
            var altas = anim.atlas;
            anim.atlas = altas;
            anim.spriteName = "YiLingQuAnNiu";
            Destroy(_pickBtn.GetComponent<UIPlayAnimation>());
        }

        private void OnSPickDaliyLogin(SPickDaliyLogin msg)
        {
            if (!msg.IsSuccess)
            {
                return;
            }
            SetBtnGrey();
            // Today's config is looked up again to list what was granted; if it is missing, no
            // list is shown but the button stays grey.
            var cfg = CfgGenericity<DailyLoginRewardCfg>.GetAllList().Find(s => s.DayOfWeek == DateTime.Now.DayOfWeek);
            if (cfg == null)
            {
                return;
            }
            var showList = cfg.Rewards.Select(s => Singleton<ActivitiesMgr>.Instance.ShowRewards(s));
            Common.ShowMany(showList);
        }

        /// <summary>
        /// Chooses atlas and sprite by reward type. Cards use their hero model's head sprite,
        /// pieces and equipment use their config icons, and properties use a money sprite from the
        /// fixed HuoBi atlas. Any other type leaves both outputs empty.
        /// </summary>
        private void SetSprite(EnumRewardType type, int id, out string altasName, out string spriteName)
        {
            altasName = string.Empty;
            spriteName = string.Empty;
            switch (type)
            {
                case EnumRewardType.CARD:
                    var card = CardsCfg.Get(id);
                    var model = CfgGenericity<HeroModelCfg>.Get(card.ModelId);
                    spriteName = model.headSprite;
                    altasName = model.headAtlas;
                    break;
                case EnumRewardType.PIECE:
                    var chip = CfgGenericity<EquipPieceCfg>.Get(id);
                    altasName = chip.Icon;
                    spriteName = chip.IconName;
                    break;

                case EnumRewardType.EQUIP:
                    var equip = CfgGenericity<EquipmentCfg>.Get(id);
                    altasName = equip.Icon;
                    spriteName = equip.IconName;
                    break;

                case EnumRewardType.PROPERTY:
                    altasName = "HuoBi";
                    spriteName = ((RolePropertysType)id).GetMoneySpriteName();
                    break;
            }
        }

        /// <summary>
        /// Sends the claim request with an empty payload; success or failure arrives later through
        /// OnSPickDaliyLogin.
        /// </summary>
        private void OnClick()
        {
            var net = new NetMsg.Activities.CPickDaliyLogin()
            {
                Data = new GameServer.Proto.Protocol.Activities.CPickDaliyLogin()
            };
            OnlineMgr.Ins.Send(net);
        }

        /// <summary>
        /// Camera rotation is turned back on here and again in onDestroy.
        /// </summary>
        private void OnClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<DailyLoginRewardUIPanel>();
            CameraRotate.SetActive(true);
        }

        private void AddDelegates()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickDailyLogin += OnSPickDaliyLogin;
        }

        private void DelDelegates()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickDailyLogin -= OnSPickDaliyLogin;
        }

        /// <summary>
        /// Find must run before Init, which clones _copy into _container and wires the buttons.
        /// </summary>
        protected override void Awake()
        {
            Find();
            Init();
            AddDelegates();
            ViewManager.Ins.addView(this);
            CameraRotate.SetActive(false);
            base.Awake();
        }

        protected override void onDestroy()
        {
            CameraRotate.SetActive(true);
            DelDelegates();
        }

        protected override void onInit()
        {
        }
    }
}
