/*
 * Lets the player type a gift code and redeem it. The pick button hands a non-empty code to
 * ActivitiesMgr.PickLiBaoDuiHuan, and the result comes back through ActivitiesMgr.OnSPickGift,
 * which onInit subscribes and onDestroy removes. On success the panel shows a message and destroys
 * itself; on failure it shows a message chosen by the failure code.
 */
namespace Assets.Scripts.Activities
{
    using Audio;
    using System.Collections.Generic;
    using GameServer.Proto.Protocol.Activities;
    using MsgAlert;
    using Public;
    using Resource;
    using UI;
    using UnityEngine;

    public class LiBaoDuiHuanUIPanel : View
    {
        private GameObject _mCloseBtn;

        private GameObject _mPickBtn;

        private UIInput _mInput;
        /// <summary>
        /// Wires both buttons and the input field, then registers the view with ViewManager;
        /// base.Awake runs before these lookups.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _mCloseBtn = transform.Find("BtnClose").gameObject;
            var listener1 = new List<EventDelegate>();
            listener1.Add(new EventDelegate(OnClickClose));
            _mCloseBtn.AttachButtonAnimation(listener1);

            _mPickBtn = transform.Find("BtnPick").gameObject;
            var listener2 = new List<EventDelegate>();
            listener2.Add(new EventDelegate(OnClickPickGift));
            _mPickBtn.AttachButtonAnimation(listener2);

            _mInput = transform.Find("InputSprite/InputContent").gameObject.GetComponent<UIInput>();

            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            DelDelegates();
            CameraRotate.SetActive(true);
        }

        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<LiBaoDuiHuanUIPanel>();
        }

        /// <summary>
        /// Empty input is refused locally with an alert, and no request is sent.
        /// </summary>
        private void OnClickPickGift()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            var giftCode = _mInput.value;
            if (string.IsNullOrEmpty(giftCode))
            {
                AlertBox.Show(StringsConst.GIFT_CODE_CAN_NOT_BE_NULL);
                return;
            }
            Singleton<ActivitiesMgr>.Instance.PickLiBaoDuiHuan(giftCode);
            GameDebug.LogError("--->LiBaoDuiHuanUIPanel.OnClickPickGift");
        }

        private void OnSPickGift(SPickLiBaoDuiHuan msg)
        {
            // The input is cleared on every reply, whether it succeeded or not.
            _mInput.value = string.Empty;
            if (msg.IsSuccess)
            {
                var showMsgs = new List<string>();
                showMsgs.Add(Utils.GetString(StringsConst.PICK_GIFT_SUCCESS));
                Common.ShowMany(showMsgs);
                ViewManager.GetInstance().Destroy<LiBaoDuiHuanUIPanel>();
            }
            else
            {
                HandlePickGiftError(msg.FailCode);
            }
        }

        /// <summary>
        /// Maps each known failure code to its text; an unlisted code leaves the list empty before
        /// it is passed to ShowMany.
        /// </summary>
        private void HandlePickGiftError(ActivationCodeError errorCode)
        {
            var showMsgs = new List<string>();
            switch (errorCode)
            {
                case ActivationCodeError.ERROR:
                    showMsgs.Add(Utils.GetString(StringsConst.GIFT_CODE_ERROR));
                    break;

                case ActivationCodeError.PASS_DATE:
                    showMsgs.Add(Utils.GetString(StringsConst.GIFT_CODE_PASS_DATE));
                    break;

                case ActivationCodeError.USED:
                    showMsgs.Add(Utils.GetString(StringsConst.GIFT_CODE_USED));
                    break;

                case ActivationCodeError.HAVE_BEEN_PICKED:
                    showMsgs.Add(Utils.GetString(StringsConst.GIFT_HAVE_BEEN_PICKED));
                    break;
            }
            Common.ShowMany(showMsgs);
        }

        private void AddDelegates()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickGift += OnSPickGift;
        }


        private void DelDelegates()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickGift -= OnSPickGift;
        }


        protected override void onHide(System.Type childView = null)
        {
        }

        /// <summary>
        /// Subscribes to the gift reply and resets the field to its placeholder text.
        /// </summary>
        protected override void onInit()
        {
            AddDelegates();
            _mInput.value = _mInput.defaultText;
        }

        /// <summary>
        /// Camera rotation is turned off when the panel is shown and back on in onDestroy.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            CameraRotate.SetActive(false);
        }
    }
}
