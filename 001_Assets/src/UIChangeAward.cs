/*
 * Runs a gift-code redemption dialog. Each enable clears and focuses the code field and subscribes
 * OnSPickGift to ActivitiesMgr's reply event; OK or submitting the field sends the typed code
 * through ActivitiesMgr.PickLiBaoDuiHuan. The reply handler clears the field, then on success
 * shows a message and closes, or on failure maps the error code to a message. Closing through
 * OnCancel hides the dialog and removes the subscription.
 */
using Assets.Scripts.Activities;
using Assets.Scripts.MsgAlert;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts;
using GameServer.Proto.Protocol.Activities;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;

 
public class UIChangeAward : Assets.Scripts.UI.View
{

    void Awake()
    {
        UIEventListener.Get(transform.Find("subd_btn/subd_button_sure/buttonBksure").gameObject).onClick = OnOK;
        // The space inside "subd_button_ cancel" belongs to the object's name and must match it
        // exactly.
        UIEventListener.Get(transform.Find("subd_btn/subd_button_ cancel/buttonBkcancel").gameObject).onClick = OnCancel;
        EventDelegate.Add(transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().onSubmit, OnSumit);
    }

    void OnEnable()
    {
        // The label is cleared as well as the input value because OnOK reads the code from the
        // label.
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UILabel>().text = string.Empty;
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().value = string.Empty;
		transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().isSelected = true;

        // OnCancel is the only place this subscription is removed again.
        AddDelegates();
    }

    void OnSumit()
    {
        // Passes null because OnOK never reads its argument.
        OnOK(null);
    }

    void OnOK(GameObject go)
    {
        string code = transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UILabel>().text;
        // An empty code only raises an alert; nothing is sent.
        if (string.IsNullOrEmpty(code))
        {
            AlertBox.Show(StringsConst.GIFT_CODE_CAN_NOT_BE_NULL);
        }
        else
        {
            ActivitiesMgr.Instance.PickLiBaoDuiHuan(code);
        }
    }

    void OnCancel(GameObject go)
    {
        gameObject.SetActive(false);
        DelDelegates();
    }

    void OnSPickGift(SPickLiBaoDuiHuan msg)
    {
        // Cleared on every reply, so a failed code must be typed again.
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().value = string.Empty;
        if (msg.IsSuccess)
        {
            string str = Utils.GetString(StringsConst.PICK_GIFT_SUCCESS);
            AlertBox.Show(str, 54, 54, 54, 255);
            OnCancel(null);
        }
        else
        {
            HandlePickGiftError(msg.FailCode);
        }
    }

    /// <summary>
    /// Only these four codes have a case; any other leaves str empty and the alert shows with no
    /// text.
    /// </summary>
    private void HandlePickGiftError(ActivationCodeError errorCode)
    {
        string str = string.Empty;
        switch (errorCode)
        {
            case ActivationCodeError.ActivationCodeError_CodeNotExists:
                str = Utils.GetString(StringsConst.GIFT_CODE_ERROR);
                break;
            case ActivationCodeError.ActivationCodeError_ExpiredCode:
                str = Utils.GetString(StringsConst.GIFT_CODE_PASS_DATE);
                break;
            case ActivationCodeError.ActivationCodeError_UsedCode:
                str = Utils.GetString(StringsConst.GIFT_CODE_USED);
                break;
            case ActivationCodeError.ActivationCodeError_PickedGift:
                str = Utils.GetString(StringsConst.GIFT_HAVE_BEEN_PICKED);
                break;
              
        }
        AlertBox.Show(str, 54, 54, 54, 255);
    }


    private void AddDelegates()
    {
        ActivitiesMgr.Instance.OnSPickGift += OnSPickGift;
    }

    void DelDelegates()
    {
        ActivitiesMgr.Instance.OnSPickGift -= OnSPickGift;
    }
}
