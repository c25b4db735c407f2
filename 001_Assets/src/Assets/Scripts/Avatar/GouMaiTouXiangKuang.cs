/*
 * Shows a confirmation panel for buying one avatar frame, given its id. Init stores the id, finds
 * the child widgets, attaches the button handlers and fills the icon and cost from AvatarCfg.
 * Confirm compares CostAmount1 with the role's Yuanbao: when the balance is short it hides the
 * panel and opens a message box whose callback opens the crystal shop; otherwise it asks AvatarMgr
 * to purchase. Cancel, the backdrop and a successful purchase call OnDestroy directly, while the
 * shortage path leaves that to the message box callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using cfg;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;

namespace Assets.Scripts.Avatar
{
    //购买头像框界面
    public class GouMaiTouXiangKuang : MonoBehaviour 
    {
        private Transform _transform;
        private UISprite _touXuang;//头像框
        private UILabel _txtShuZi;//特殊材料的个数
        /// <summary>
        /// Key into AvatarCfg, set by Init before any lookup; ShowGouMaiKuang and the confirm
        /// handler both read the config row through it.
        /// </summary>
        private int _mAvatarID;
        private GameObject _ibtnQueDing;
        private GameObject _ibtnQuXao;
        private GameObject _banTouMing;

        /// <summary>
        /// Each child name must exist under this panel, since FindChild returning null makes the
        /// chained GetComponent or gameObject access throw.
        /// </summary>
        private void FindObj()
        {
            _transform = transform;
            _touXuang = _transform.transform.FindChild("TouXuang").GetComponent<UISprite>();
            _txtShuZi = _transform.transform.FindChild("txt_ShuZi").GetComponent<UILabel>();
            _ibtnQueDing = _transform.transform.FindChild("ibtn_QueDing").gameObject;
            _ibtnQuXao = _transform.transform.FindChild("ibtn_QuXao").gameObject;
            _banTouMing = _transform.transform.FindChild("BanTouMing").gameObject;
        }

        /// <summary>
        /// TouXiangKuang calls this each time an unowned frame is clicked, so one component is
        /// reused for every frame; FindObj must run before AddDelegate because the handlers attach
        /// to the objects it finds.
        /// </summary>
        public void Init(int id)
        {
            _mAvatarID = id;

            FindObj();
            AddDelegate();

            ShowGouMaiKuang();
        }

        //购买框的表现
        private void ShowGouMaiKuang()
        {
            // The panel is shown before its contents are filled; the same object is hidden again
            // by every close and purchase path.
            gameObject.SetActive(true);
            // IconUrl is used directly as the sprite name in the frame's atlas.
            _touXuang.spriteName = CfgGenericity<AvatarCfg>.Get(_mAvatarID).IconUrl;
            _txtShuZi.text = CfgGenericity<AvatarCfg>.Get(_mAvatarID).CostAmount1.ToString();
        }

        private void OnQueDingClick()
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();

            //水晶不足
            if (CfgGenericity<AvatarCfg>.Get(_mAvatarID).CostAmount1 > Singleton<Assets.Scripts.Role.RoleMgr>.Instance.Yuanbao)
            {
                // Reached only when the cost is strictly greater than Yuanbao; for example cost
                // 100 with exactly 100 Yuanbao goes to the purchase branch.
                MsgAlert.MessageBoxContext messageBoxContext = new MsgAlert.MessageBoxContext();
                messageBoxContext.IsHaveBiaoTi = false;
                messageBoxContext.IsShowWuPin = false;
                messageBoxContext.MessageBoxContentList = new List<MsgAlert.MessageBoxContext.MessageBoxContent>();
                MsgAlert.MessageBoxContext.MessageBoxContent textBoxContent = new MsgAlert.MessageBoxContext.MessageBoxContent();
                string defaultColor = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
                textBoxContent.TextStr = defaultColor + Utils.GetString(Utils.GetString(14307)) + "[-]";
                messageBoxContext.MessageBoxContentList.Add(textBoxContent);
                // OnChongZhiClick is passed as the box callback, so the crystal shop opens from
                // the message box rather than from this panel.
                MsgAlert.MessageBox.Show(messageBoxContext, OnChongZhiClick);

                // The handlers stay attached here because OnDestroy is not called; OnChongZhiClick
                // detaches them later.
                gameObject.SetActive(false);
            }
            else
            {
                // The frame lists are not refreshed here; TouXiangKuang rebuilds them when
                // AvatarMgr raises SPurchaseAvatarEvent.
                Singleton<AvatarMgr>.Instance.PurchaseAvatar(_mAvatarID);
                gameObject.SetActive(false);
                OnDestroy();
            }
        }

        private void OnChongZhiClick()
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            // Opens the currency shop on its crystal tab; the panel was already hidden by the
            // confirm handler.
            UI.ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1,UIShopBuyCurrency.CurrencyType.Crystal);
            OnDestroy();
        }

        private void OnQuXiaoClick()
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// Clicking the translucent backdrop behaves like cancel; the clicked GameObject passed in
        /// by UIEventListener is not used.
        /// </summary>
        private void OnTbanTouMingClick(GameObject go)
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            gameObject.SetActive(false);
            OnDestroy();
        }

        #region Delegate

        /// <summary>
        /// Confirm and cancel go through AttachButtonAnimation with EventDelegate lists, while the
        /// backdrop uses a UIEventListener onClick subscription that RemoveDelegate undoes with -=.
        /// </summary>
        private void AddDelegate()
        {
            List<EventDelegate> quedingOnClick = new List<EventDelegate>();
            quedingOnClick.Add(new EventDelegate(OnQueDingClick));
            PublicFunExt.AttachButtonAnimation(_ibtnQueDing, quedingOnClick);

            List<EventDelegate> quxiaoOnClick = new List<EventDelegate>();
            quxiaoOnClick.Add(new EventDelegate(OnQuXiaoClick));
            PublicFunExt.AttachButtonAnimation(_ibtnQuXao, quxiaoOnClick);

            UIEventListener.Get(_banTouMing).onClick += OnTbanTouMingClick;
        }

        /// <summary>
        /// Public so the close paths can call it directly; Unity also calls it when the component
        /// is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            List<EventDelegate> quedingOnClick = new List<EventDelegate>();
            quedingOnClick.Remove(new EventDelegate(OnQueDingClick));

            List<EventDelegate> quxiaoOnClick = new List<EventDelegate>();
            quxiaoOnClick.Remove(new EventDelegate(OnQuXiaoClick));

            UIEventListener.Get(_banTouMing).onClick -= OnTbanTouMingClick;
        }
        #endregion
    }
}
