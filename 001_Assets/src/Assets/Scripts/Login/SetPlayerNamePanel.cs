/*
 * Lets the player choose a name, prefilled with a random one built from three name-part tables,
 * then validates it and creates the role in two server round trips. A name check is answered by
 * OnSExistName, and then a create request is answered by OnSCreateRoleExt. The RoleMgr events are
 * subscribed on show and removed on hide or destroy. A successful creation releases the name
 * tables and destroys the panel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;
using CCreateRoleExt = GameServer.Proto.Protocol.LoginExt.CCreateRoleExt;
using SCreateRoleExt = GameServer.Proto.Protocol.LoginExt.SCreateRoleExt;
using SExistName = GameServer.Proto.Protocol.LoginExt.SExistName;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 新手演示战斗后的起名界面：随机名（Name1/2/3Cfg 姓+字+字），查重后创建角色
    /// </summary>
    public class SetPlayerNamePanel : View
    {
        private UIInput _txtName;
        private GameObject _ibtnShaiZi;
        private GameObject _ibtnQueDing;
        private readonly System.Random _random = new System.Random();
        /// <summary>
        /// Name sent for the existence check; the create request reuses it, so an edit made to the
        /// input meanwhile is not what gets created.
        /// </summary>
        private string _checkingName;

        protected override void onInit()
        {
            _txtName = transform.FindChild("txt_Name").GetComponent<UIInput>();
            _ibtnShaiZi = transform.FindChild("ibtn_ShaiZi").gameObject;
            _ibtnQueDing = transform.FindChild("ibtn_QueDing").gameObject;
            UIEventListener.Get(_ibtnShaiZi).onClick = OnClick_Random;
            UIEventListener.Get(_ibtnQueDing).onClick = OnClick_Confirm;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Added on each show and removed in RemoveDelegate, so a hide-show cycle leaves one
            // handler each.
            RoleMgr.Instance.OnSExistName += OnSExistName;
            RoleMgr.Instance.OnSCreateRoleExt += OnSCreateRoleExt;
            _txtName.value = RandomName();
        }

        protected override void onHide(Type childView = null)
        {
            RemoveDelegate();
        }

        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            RoleMgr.Instance.OnSExistName -= OnSExistName;
            RoleMgr.Instance.OnSCreateRoleExt -= OnSCreateRoleExt;
        }

        private string RandomName()
        {
            // One random entry from each table, joined in order; an empty table contributes an
            // empty string.
            return RandomPart(CfgGenericity<Name1Cfg>.AllList) + RandomPart(CfgGenericity<Name2Cfg>.AllList)
                + RandomPart(CfgGenericity<Name3Cfg>.AllList);
        }

        /// <summary>
        /// The constraint means Name2Cfg and Name3Cfg must be or derive from Name1Cfg, which
        /// supplies content.
        /// </summary>
        private string RandomPart<T>(List<T> list) where T : Name1Cfg
        {
            return list.Count == 0 ? string.Empty : list[_random.Next(list.Count)].content;
        }

        private void OnClick_Random(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            _txtName.value = RandomName();
        }

        private void OnClick_Confirm(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // Trims the ends, then rejects an empty result or one with an inner space: "  Li Ming
            // " becomes "Li Ming" and is refused.
            string name = _txtName.value == null ? string.Empty : _txtName.value.Trim();
            if (name.Length < 1 || name.Contains(" "))
            {
                AlertBox.Show(Utils.GetString(14301));
                return;
            }
            // Sensitive words are checked locally before any request is sent.
            if (Singleton<SensitiveWordMgr>.Instance.ContainsSensitiveWord(name))
            {
                AlertBox.Show(Utils.GetString(14302));
                return;
            }
            _checkingName = name;
            RoleMgr.Instance.CheckExistName(name);
        }

        private void OnSExistName(SExistName msg)
        {
            if (msg.IsExist)
            {
                AlertBox.Show("该名字已被使用，请换一个");
                return;
            }
            // The name is free, so the create request follows at once with the stored name.
            RoleMgr.Instance.CreateRole(new CCreateRoleExt { Name = _checkingName });
        }

        private void OnSCreateRoleExt(SCreateRoleExt msg)
        {
            if (!msg.IsSuccess)
            {
                AlertBox.Show("创建角色失败");
                return;
            }
            // The name tables are released only after the server confirms creation; on failure
            // they stay for another try.
            RoleMgr.Instance.ReleaseNameCfg();
            ViewManager.Ins.Destroy<SetPlayerNamePanel>();
        }
    }
}
