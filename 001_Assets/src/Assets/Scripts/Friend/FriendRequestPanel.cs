/*
 * Shows a modal popup asking whether to send a friend request to the player in a
 * BattleMgr.SelectFriendArmy, and runs callbacks the caller supplies on confirm or cancel. The
 * static Show stores the player, both callbacks and a context object in static fields. It then
 * either opens the view through ViewManager or, if the live instance is already visible, refills
 * that instance by calling onShow directly. onShow copies the stored player into the labels and
 * plays the open animation on the Di panel. Each button and the backdrop runs its callback and
 * then HideAnim, which animates the panel closed, hides it and destroys it.
 */
namespace Assets.Scripts.Friend
{
    using Assets.Scripts.Audio;
    using Assets.Scripts.BattleView;
    using Assets.Scripts.Public;
    using Assets.Scripts.UI;
    using cfg;
    using System;
    using System.Collections;
    using UnityEngine;

    public class FriendRequestPanel : View
    {
        private GameObject _beiTelvarel;
        /// <summary>
        /// Static so that Show can set it before any instance exists; Reset clears it on hide and
        /// on destroy.
        /// </summary>
        private static Utils.VoidDelegate _cancelFunc;
        private GameObject _di;
        private GameObject _jiFenZhi;
        private GameObject _mWanjiaName = null;
        private GameObject _touXiangKuang;
        private GameObject _wanJiaName;
        private GameObject _zhanLiZhi;
        private GameObject _btnBack;
        private GameObject _btnConfirm;
        private static Utils.VoidDelegate _okFunc;
        /// <summary>
        /// Show sets this, but Reset does not clear it, so it keeps the last context passed even
        /// after the panel closes.
        /// </summary>
        public static object Context = null;
        /// <summary>
        /// Set in onInit; Show checks it to decide whether to open a new view or refill the visible
        /// one.
        /// </summary>
        private static FriendRequestPanel _ins;
        private static BattleMgr.SelectFriendArmy _selectFriendArmy;
        private GameObject _head;

        protected override void Awake()
        {
            base.Awake();
            this._beiTelvarel = base.transform.Find("BeiTelvarel").gameObject;
            this._di = base.transform.Find("Di").gameObject;
            this._btnBack = base.transform.Find("Di/ibtn_QuXiao").gameObject;
            this._btnConfirm = base.transform.Find("Di/ibtn_ShenQing").gameObject;
            this._touXiangKuang = base.transform.Find("Di/Friend/WuJiangTouXiangKuang").gameObject;
            this._head = base.transform.Find("Di/Friend/WuJiangTouXiangKuang/Head").gameObject;
            this._wanJiaName = base.transform.Find("Di/Friend/txt_WanJiaName").gameObject;
            this._zhanLiZhi = base.transform.Find("Di/Friend/ZhanLiZhi/txt_ZhanLiZhi").gameObject;
            this._jiFenZhi = base.transform.Find("Di/Friend/JiFen/txt_JiFenZhi").gameObject;
            this._mWanjiaName = base.transform.Find("Di/txt_MingZi").gameObject;
            HideTeXiao(base.gameObject);
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// The scale is set to one so the close animation starts from full size whatever scale the
        /// open tween left. The view is hidden and destroyed only after that animation finishes.
        /// </summary>
        private IEnumerator HideAnim()
        {
            this._di.transform.localScale = Vector3.one;
            yield return base.StartCoroutine(Utils.HidePopupWindow(this._di));
            this.Hide();
            ViewManager.GetInstance().Destroy<FriendRequestPanel>();
        }

        /// <summary>
        /// A click on the backdrop counts as a cancel and takes the same path as the back button.
        /// </summary>
        private void OnClickBeiTelvarel(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_cancelFunc != null)
            {
                _cancelFunc();
            }
            base.StartCoroutine(this.HideAnim());
        }

        private void OnClickBack(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_cancelFunc != null)
            {
                _cancelFunc();
            }
            base.StartCoroutine(this.HideAnim());
        }

        /// <summary>
        /// The confirm callback runs before the close animation starts.
        /// </summary>
        private void OnClickOk(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_okFunc != null)
            {
                _okFunc();
            }
            base.StartCoroutine(this.HideAnim());
        }

        protected override void onDestroy()
        {
            Reset();
        }

        protected override void onHide(Type childView = null)
        {
            // Clears the static callbacks and player so that a later Show cannot fire callbacks
            // left over from an earlier request.
            Reset();
            base.StopAllCoroutines();
        }

        protected override void onInit()
        {
            this.mHideSceneOnShow = false;
            _ins = this;
            // The backdrop handler is combined with any existing onClick delegate, while the two
            // buttons have their onClick replaced outright.
            UIEventListener.Get(this._beiTelvarel).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._beiTelvarel).onClick, new UIEventListener.VoidDelegate(this.OnClickBeiTelvarel));
            UIEventListener.Get(this._btnBack).onClick = new UIEventListener.VoidDelegate(OnClickBack);
            UIEventListener.Get(this._btnConfirm).onClick = new UIEventListener.VoidDelegate(OnClickOk);
        }

        private void FillFriendInfo(BattleMgr.SelectFriendArmy selectFriendArmy)
        {
            AvatarCfg avatarCfg = CfgGenericity<AvatarCfg>.Get(selectFriendArmy.Avatar);
            View.SetUISpriteName(this._head, avatarCfg.AtlasUrl, avatarCfg.IconUrl, false, false);
            View.SetLabelText(this._wanJiaName, selectFriendArmy.Name);
            View.SetLabelText(this._zhanLiZhi, selectFriendArmy.Zhanli.ToString());
            View.SetLabelText(this._jiFenZhi, selectFriendArmy.JjcPoints.ToString());
            // The player's name is wrapped in an NGUI color tag, and [-] ends the color, so only
            // the name is tinted.
            View.SetLabelText(this._mWanjiaName, string.Format("是否申请[d8ce1a]{0}[-]为好友", selectFriendArmy.Name));
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Reads the static _selectFriendArmy, so Show must have set it, and it must not be
            // null here because FillFriendInfo reads its fields.
            this.FillFriendInfo(_selectFriendArmy);
            BoxCollider component = this._btnConfirm.GetComponent<BoxCollider>();
            // Each onShow deepens the confirm button's collider by 1 on z. The change stays on the
            // component, so a size.z of 1 becomes 2 on the first show and 3 on the second.
            component.size = new Vector3(component.size.x, component.size.y, component.size.z + 1f);
            BoxCollider collider2 = this._btnBack.GetComponent<BoxCollider>();
            collider2.size = new Vector3(collider2.size.x, collider2.size.y, collider2.size.z + 1f);
            // Scale is reset before the open animation so that it begins from a known size.
            this._di.transform.localScale = Vector3.one;
            base.StartCoroutine(Utils.ShowPopupWindow(this._di));
        }

        private static void Reset()
        {
            _okFunc = null;
            _cancelFunc = null;
            _selectFriendArmy = null;
        }

        /// <summary>
        /// Callbacks and player are stored before the view opens so that onShow and the click
        /// handlers read the new values. If no instance exists or it is hidden, ViewManager creates
        /// and shows it; otherwise onShow runs directly and replaces the displayed player in place.
        /// </summary>
        public static void Show(BattleMgr.SelectFriendArmy friendArmy, Utils.VoidDelegate onOk = null, Utils.VoidDelegate onCancel = null, object context = null)
        {
            _selectFriendArmy = friendArmy;
            _okFunc = onOk;
            _cancelFunc = onCancel;
            Context = context;
            if ((_ins == null) || !_ins.IsShow)
            {
                ViewManager.GetInstance().ShowModalView<FriendRequestPanel>(0x15f, null);
            }
            else
            {
                _ins.onShow();
            }
        }
    }
}
