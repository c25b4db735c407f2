/*
 * Runs a rename dialog. Awake wires the buttons, keeps the input's default text equal to what is
 * typed, and shows the diamond cost read from the ChangeNameCfg entry with key CostType. Each
 * enable fills the field with the current role name and focuses it. OK first compares the cost
 * with RoleMgr's Yuanbao; if it falls short, a purchase prompt follows, otherwise the new name
 * must differ from the current one and pass Common.IsHeroNameValid before a confirmation sends it
 * to AvatarMgr.ChangeName.
 */
using cfg;
using Assets.Scripts.UI;
using UnityEngine;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.Avatar;
using Assets.Scripts;


public class UIChangeRoleName : MonoBehaviour
{
	/// <summary>
	/// Key of the ChangeNameCfg entry that supplies the rename cost, used both for the label and
	/// for the balance check.
	/// </summary>
	const int CostType = 1;

	void Awake()
    {
    	
        UIEventListener.Get(transform.Find("subd_btn/subd_button_sure/buttonBksure").gameObject).onClick = OnOK;
        UIEventListener.Get(transform.Find("subd_btn/subd_button_ cancel/buttonBkcancel").gameObject).onClick = OnCancel;
        EventDelegate.Add(transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().onChange, OnChange);
        transform.Find("txt_XiaoHao").GetComponent<UILabel>().text = string.Format("消耗[d8ce1a]{0}[-]钻石更改昵称", CfgGenericity<ChangeNameCfg>.Get(CostType).CostAmount);
    }

    void OnChange()
    {
        UIInput input = transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>();
        input.defaultText = input.value;
    }

    void OnEnable()
    {
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UILabel>().text = RoleMgr.Instance.RoleName;
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().value = RoleMgr.Instance.RoleName;
        transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UIInput>().isSelected = true;
    }

    void OnOK(GameObject go)
    {
        // The balance is checked before the name, so even an unchanged name leads to the purchase
        // prompt when funds are short.
        if (CfgGenericity<ChangeNameCfg>.Get(CostType).CostAmount > RoleMgr.Instance.Yuanbao)
        {
            MessageBoxShort.Show("钻石不足，是否购买", () =>
            {
                AlertBox.Show("暂不开放充值",54, 54, 54, 255);
                gameObject.SetActive(false);
                // Confirming the prompt hides this dialog and destroys the SettingMainPanel view.
                ViewManager.Ins.Destroy<SettingMainPanel>();
            }, true);
        }
        else
        {
            // Read from the input's label, which the enable step fills with the current name.
            string newName = transform.Find("subd_ShuRu/txt_HaoMa").GetComponent<UILabel>().text;
            if (newName == RoleMgr.Instance.RoleName)
            {
                AlertBox.Show("名字没有更改",54, 54, 54, 255);
                return;
            }
            // Returns without a message of its own when the name fails validation.
            if (!Common.IsHeroNameValid(newName))
            {
                return;
            }

            MessageBoxShort.Show("确定修改？", () =>
            {
                // newName is captured when OK is pressed, so edits made while the confirmation is
                // open do not change what is sent.
                Singleton<AvatarMgr>.Instance.ChangeName(newName);
                gameObject.SetActive(false);
            }, true);
        }
    }

    void OnCancel(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
