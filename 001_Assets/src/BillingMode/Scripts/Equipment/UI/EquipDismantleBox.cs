/*
 * Shows a confirmation dialog for dismantling equipment. onShow receives an EquipDismantleBoxInfo,
 * adds one cloned label to the grid for each content line, and keeps the equipment ids and the
 * views to return to. Confirm passes the ids to EquipmentMgr.DismantleEquip, and the dialog closes
 * only when the manager raises OnSEquipDismantleEvent. That handler, like Cancel, destroys the
 * dialog and shows each view listed in FromViews again. Awake must run before onShow, because it
 * looks up the child objects, wires the buttons and subscribes to the manager event; onDestroy
 * unsubscribes.
 */
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    /// <summary>
    /// 装备拆解提示框
    /// </summary>
    public class EquipDismantleBox : View
    {
        /// <summary>
        /// 确定按钮
        /// </summary>
        private GameObject _btnConfirm;
        /// <summary>
        /// 取消按钮
        /// </summary>
        private GameObject _btnCancel;
        /// <summary>
        /// 布局
        /// </summary>
        private GameObject _grid;
        /// <summary>
        /// 拷贝用
        /// </summary>
        private GameObject _copy;

        /// <summary>
        /// 信息
        /// </summary>
        private EquipDismantleBoxInfo _info;

        /// <summary>
        /// 准备拆解的装备
        /// </summary>
        private IEnumerable<long> _equips;

        public EquipDismantleBox()
        {
        }

        /// <summary>
        /// 查找物体
        /// </summary>
        private void Find()
        {
            // The paths are fixed, so if a child is renamed or moved, Find returns null and
            // reading .gameObject throws during Awake.
            _btnConfirm = transform.Find("Content/BtnConfirm").gameObject;
            _btnCancel = transform.Find("Content/BtnCancel").gameObject;

            _grid = transform.Find("Content/Infos/Grid").gameObject;
            // The existing Txt child under the grid is the template that onShow clones once for
            // each content line.
            _copy = _grid.transform.Find("Txt").gameObject;
        }

        /// <summary>
        /// 点击取消事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancelClick(GameObject obj)
        {
            // The dialog is destroyed first, and then each view in FromViews is shown in the order
            // given, which returns the user to the screens that opened it; a null list just closes
            // the dialog.
            ViewManager.Ins.Destroy<EquipDismantleBox>();

            if (_info.FromViews == null)
            {
                return;
            }
            foreach (var v in _info.FromViews)
            {
                ViewManager.Ins.ShowView(v);
            }
        }

        /// <summary>
        /// 确认按钮被点击
        /// </summary>
        /// <param name="obj"></param>

        private void OnConfirmClick(GameObject obj)
        {
            if (_equips == null)
            {
                return;
            }
            // The dialog does not close here; OnSEquipDismantle closes it once the manager reports
            // the result. If onShow set no ids, the click does nothing.
            Singleton<EquipmentMgr>.Instance.DismantleEquip(_equips);
        }

        /// <summary>
        /// Runs when EquipmentMgr raises its dismantle event and repeats the cancel path, so the
        /// dialog closes and the source views return whatever the message holds.
        /// </summary>
        void OnSEquipDismantle(SEquipDismantle msg)
        {
            ViewManager.Ins.Destroy<EquipDismantleBox>();

            if (_info.FromViews == null)
            {
                return;
            }
            foreach (var v in _info.FromViews)
            {
                ViewManager.Ins.ShowView(v);
            }
        }

        /// <summary>
        /// 添加点击事件
        /// </summary>
        private void AddClickEvents()
        {
            // Each lambda passes its own button as the argument that the click methods expect.
            _btnCancel.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => { OnCancelClick(_btnCancel); }) });
            _btnConfirm.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => { OnConfirmClick(_btnConfirm); }) });
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Paired with RemoveEvents in onDestroy, so the manager keeps no handler pointing at a
            // destroyed dialog.
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent += OnSEquipDismantle;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvents()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent -= OnSEquipDismantle;
        }

        protected override void Awake()
        {
            Find();
            AddClickEvents();
            AddEvents();
            // Lookups, button wiring and the subscription all happen before the view is registered
            // with ViewManager and before base.Awake runs.
            ViewManager.Ins.addView(this);
            base.Awake();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param or any other type leaves the dialog empty and skips base.onShow.
            EquipDismantleBoxInfo info = param as EquipDismantleBoxInfo;
            if (info == null)
            {
                return;
            }
            _info = info;
            _equips = info.Equips;
            // Each string becomes one label; for example, two contents give two clones, each under
            // the grid at its local origin with unit scale.
            foreach (string s in info.Contents)
            {
                GameObject obj = Instantiate(_copy) as GameObject;
                if (obj == null)
                {
                    continue;
                }
                obj.GetComponent<UILabel>().text = s;
                // Setting transform.parent keeps the world transform, so local position and scale
                // are reset right after.
                obj.transform.parent = _grid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
            }

            base.onShow(param, childView);
        }

        protected override void onDestroy()
        {
            RemoveEvents();
        }

        protected override void onInit()
        {

        }

    }

    /// <summary>
    /// 装备拆解提示框的信息
    /// </summary>
    public class EquipDismantleBoxInfo
    {
        /// <summary>
        /// Plain data passed as the onShow param; all three properties start null and are set by
        /// the caller.
        /// </summary>
        public EquipDismantleBoxInfo()
        {
        }

        /// <summary>
        /// 内容<br/>
        /// </summary>
        public IEnumerable<string> Contents
        {
            get;
            set;
        }

        /// <summary>
        /// 来源界面<br/>
        /// </summary>
        public IEnumerable<Type> FromViews
        {
            // Types of the views to show again when the dialog closes; null means none.
            get;
            set;
        }

        /// <summary>
        /// 准备拆解的装备<br/>
        /// </summary>
        public IEnumerable<long> Equips
        {
            // Ids passed unchanged to EquipmentMgr.DismantleEquip on confirm.
            get;
            set;
        }

    }
}
