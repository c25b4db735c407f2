/*
 * Shows the list of players who robbed this player's factory and lets the player pick one to
 * strike back at. Awake caches the close button and list container, registers the revenger-info
 * reply handler and adds the view to ViewManager. onShow then fills one list row per SRevengerInfo
 * in the field set when the panel was constructed. A row's revenge button sends CGetRevengerInfo,
 * and the reply on SGetRevengerInfoEvent opens KuangChangHeist with that target's data, while
 * closing removes the handler before destroying this view and returning to KuangChangPanel.
 */
using GameServer.Proto.Protocol.Factory;
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Factory;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.KuangChang
{
    public class KC_RevengePanel : View
    {
        private GameObject Root;
        private GameObject _btnClose;

        private GameObject _revengeTargetList;

        /// <summary>
        /// Read from FactoryMgr once, when the panel object is created; onShow renders whatever
        /// this field holds at that point.
        /// </summary>
        private List<SRevengerInfo> _revengerList = FactoryMgr.Instance.FactoryInfo.RevengerInfos;

        protected override void onInit()
        {
        }

        protected override void onDestroy()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            this.Root = this.gameObject;
            this._btnClose = this.Root.FindChildGameObject("btn_Close");
            this._revengeTargetList = this.Root.FindChildGameObject("RevengeTargetList");
            // Subscribing here happens once per instance and pairs with the single removal in
            // OnClickClose; subscribing in onShow instead would add another handler on every show.
            this.AddButtonEvent();
            this.EventResgit();
            ViewManager.GetInstance().addView(this);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            this.LoadRevengerList(this._revengeTargetList, this._revengerList);
        }


        //事件注册
        private void EventResgit()
        {
            FactoryMgr.Instance.SGetRevengerInfoEvent += OnSRevengerInfor;
        }
        //事件删除
        private void EventRemove()
        {
            FactoryMgr.Instance.SGetRevengerInfoEvent -= OnSRevengerInfor;
        }

        private void AddButtonEvent()
        {
            UIEventListener.Get(this._btnClose).onClick = this.OnClickClose;
        }

        /// <summary>
        /// Reuses the existing children of table as rows and clones child 0 for any extra entries,
        /// so table needs at least one child to serve as the template. For example, with 2 children
        /// and 4 revengers, children 0 and 1 are refilled and two clones are appended. With 5
        /// children and 3 revengers, children 3 and 4 are hidden.
        /// </summary>
        private void LoadRevengerList(GameObject table, List<SRevengerInfo> mList)
        {
            for (int i = mList.Count; i < table.transform.childCount; i++)
            {
                table.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < mList.Count; i++)
            {
                GameObject _mElement; ;
                if (i < table.transform.childCount)
                {
                    _mElement = table.transform.GetChild(i).gameObject;
                    this.LoadRevengerElement(_mElement, mList[i]);
                }
                else
                {
                    _mElement = Instantiate(table.transform.GetChild(0).gameObject) as GameObject;
                    // Assigning transform.parent keeps the clone's world transform, so the local
                    // position, rotation and scale are reset below to fit it under the list.
                    _mElement.transform.parent = table.transform;
                    _mElement.transform.localPosition = new Vector3(0, 0, -1);
                    _mElement.transform.localEulerAngles = Vector3.zero;
                    _mElement.transform.localScale = Vector3.one;
                    this.LoadRevengerElement(_mElement, mList[i]);
                }
                UIEventListener.Get(_mElement).onClick = delegate (GameObject btn) { };
            }
        }
        /// <summary>
        /// Fills one row's labels from infor and wires its revenge button. Assigning onClick with =
        /// replaces any handler left from an earlier fill, so a reused row does not run stacked
        /// handlers.
        /// </summary>
        private void LoadRevengerElement(GameObject element, SRevengerInfo infor)
        {
            GameObject _mRevengerIcon = element.FindChildGameObject("TargetIcon");
            UILabel _mFightValue = element.FindChildGameObject("L_BattlePoint/L_Value").GetComponent<UILabel>();
            UILabel _mHeistDate = element.FindChildGameObject("HeistDate/L_Value").GetComponent<UILabel>();
            UILabel _mHeistedResource = element.FindChildGameObject("HeistedResource/L_Value").GetComponent<UILabel>();
            UILabel _mVipLevel = element.FindChildGameObject("Vip/txt_Vip").GetComponent<UILabel>();
            GameObject _mBtnGoRevenge = element.FindChildGameObject("btn_GoRevenge");
            
            LoadRevengerIcon(_mRevengerIcon, infor);
            _mFightValue.text = infor.RevengerFightValue.ToString();
            _mHeistDate.text = infor.RobTime.ToString();
            _mHeistedResource.text = infor.RobAmount.ToString();
            _mVipLevel.text = infor.VipLevel.ToString();

            // The closure captures this row's infor. The request pairs the revenger, sent as
            // RobeeId, with the local role, and the answer comes back through OnSRevengerInfor.
            UIEventListener.Get(_mBtnGoRevenge).onClick = delegate (GameObject btn) 
                                                            {
                                                                FactoryMgr.Instance.GetRevengerInfo(new CGetRevengerInfo()
                                                                                                        {
                                                                                                            RobeeId = infor.RevengerId,
                                                                                                            RoleId = RoleMgr.Instance.RoleId
                                                                                                        });
                                                            };
        }
        private void LoadRevengerIcon(GameObject parent, SRevengerInfo infor)
        {
            UISprite _mRevengerIconImg = parent.FindChildGameObject("Icon").GetComponent<UISprite>();
            UILabel _mRevengerLevel = parent.FindChildGameObject("Level/L_Value").GetComponent<UILabel>();
            UILabel _mRevengerVipLevel = parent.FindChildGameObject("Vip/txt_Vip").GetComponent<UILabel>();
            GameObject _mRevengerSexM = parent.FindChildGameObject("Gender/Male");
            GameObject _mRevengerSexFM = parent.FindChildGameObject("Gender/Female");

            _mRevengerLevel.text = infor.RevengerLevel.ToString();
            // RevengerGender true shows the male marker and false shows the female one, so exactly
            // one of the two is active.
            _mRevengerSexM.SetActive(infor.RevengerGender);
            _mRevengerSexFM.SetActive(!infor.RevengerGender);
        }

        //响应事件
        private void OnClickClose(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();
            // The handler is removed before Destroy so FactoryMgr keeps no delegate pointing at
            // the destroyed panel.
            EventRemove();
            ViewManager.GetInstance().Destroy<KC_RevengePanel>();
            ViewManager.GetInstance().ShowView<KuangChangPanel>();
        }

        private void OnSRevengerInfor(SGetRevengerInfo msg)
        {
            // Copies the revenger reply into the SGetFactoryRobee shape that
            // KuangChangHeist.onShow reads as its param, so that panel shows this revenge target
            // instead of the robee it loaded itself.
            Assets.Scripts.UI.ViewManager.Ins.ShowView<KuangChangHeist>(
                35, new SGetFactoryRobee()
                                                     {
                                                         RobeeFightValue = msg.RobeeFightValue,
                                                         RobeeHeros = msg.RobeeHeros,
                                                         RobeeId = msg.RobeeId,
                                                         RobeeName = msg.RobeeName,
                                                         RobGainAmount = msg.RobGainAmount
                                                     });
        }

    }
}
