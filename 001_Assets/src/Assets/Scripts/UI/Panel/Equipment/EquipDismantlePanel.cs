/*
 * Shows a selectable grid of equipment that is not in use and whose config has a nonzero
 * PrivilegeHeroGroupId, and lets the player pick items to break down into equipment pieces. Awake
 * finds the child objects, wires the buttons and subscribes to the equipment manager's dismantle
 * response; onShow then clones one grid entry per item. Clicks toggle entries in the selected list
 * and refresh the counter. Confirm estimates the pieces to be gained and opens a confirmation box
 * with the selected ids. When the response arrives, the dismantled entries are destroyed and the
 * gains are listed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using GameServer.Proto.Protocol;
using UnityEngine;
using cfg;

namespace Assets.Scripts.Equipment
{
    public class EquipDismantlePanel : View
    {
        /// <summary>
        /// 内容
        /// </summary>
        private GameObject _content;

        /// <summary>
        /// 内容-关闭按钮
        /// </summary>
        private GameObject _contentClose;

        /// <summary>
        /// 内容-选择完毕按钮
        /// </summary>
        private GameObject _contentConfirm;

        /// <summary>
        /// 内容-选择数量
        /// </summary>
        private GameObject _contentSelectAmount;

        /// <summary>
        /// 目标-装备栏
        /// </summary>
        private GameObject _grid;

        /// <summary>
        /// 目标-副本
        /// </summary>
        private GameObject _copy;

        /// <summary>
        /// Every cloned entry, pairing an equipment with its grid object; _list holds the same
        /// SelectInfo instances for the selected subset, so removal by reference works on both
        /// lists.
        /// </summary>
        private readonly List<SelectInfo> _all = new List<SelectInfo>();

        /// <summary>
        /// 列表
        /// </summary>
        private readonly List<SelectInfo> _list = new List<SelectInfo>();

        /// <summary>
        /// 查找组件
        /// </summary>
        private void Find()
        {
            _content = transform.Find("Content").gameObject;
            _contentClose = _content.transform.Find("Close").gameObject;
            _contentConfirm = _content.transform.Find("Confirm").gameObject;
            _contentSelectAmount = _content.transform.Find("SelectedCounter/Txt").gameObject;
            _grid = _content.transform.Find("EquipsPanel/Grid").gameObject;
            _copy = _grid.transform.Find("Copy").gameObject;
        }

        /// <summary>
        /// 复制装备
        /// </summary>
        private void CopyEquip()
        {
            var resut = Singleton<EquipmentMgr>.Instance.Equipments.Where(s => !s.IsUsing && s.EquipmentCfg.PrivilegeHeroGroupId != 0).ToList();
            foreach (var item in resut)
            {
                string borderSprite;
                string cornerSprite;
                item.GetBorderSprite(out borderSprite, out cornerSprite);
                // Instantiate returns an Object, so the cast can yield null, and that item is then
                // skipped without an entry.
                var equip = Instantiate(_copy) as GameObject;
                if (equip == null)
                    continue;
                var itemLv = equip.transform.Find("ItemLv").GetComponent<UILabel>();
                var border = equip.transform.Find("Border").GetComponent<UISprite>();
                var itemName = equip.transform.Find("Name").GetComponent<UILabel>();
                var icon = equip.transform.Find("Icon").GetComponent<UISprite>();
                // Level 0 shows an empty label; level 3 shows "+3".
                itemLv.text = item.Level > 0 ? string.Format("+{0}", item.Level) : string.Empty;
                itemName.text = string.Format("{0}", item.EquipmentCfg.Name);
                Utils.SetSprite(border, borderSprite, cornerSprite);
                Utils.SetSprite(icon, item.EquipmentCfg.Icon, item.EquipmentCfg.IconName);
                // The clone is reparented under the grid with its local position and scale reset,
                // so UIGrid can lay it out; Reposition runs once after every clone is added.
                equip.transform.parent = _grid.transform;
                equip.transform.localPosition = Vector3.zero;
                equip.transform.localScale = Vector3.one;
                equip.SetActive(true);
                _all.Add(new SelectInfo { Equip = item, Obj = equip });
                UIEventListener.Get(equip).onClick += OnEquipClick;
            }
            _grid.GetComponent<UIGrid>().Reposition();
        }
        
        /// <summary>
        /// 回包分解装备
        /// </summary>
        /// <param name="msg"></param>
        private void OnSEquipDismantle(SEquipDismantle msg)
        {
            var result = new List<string>();
            // Reuses the id collection when it is already a List<long>, otherwise copies it, so
            // that List.Exists can be used below.
            var ids = msg.Equips as List<long> ?? msg.Equips.ToList();
            if (!msg.IsSuccess)
            {
                // On failure only the error text is shown; the grid and the selection stay as they
                // were.
                result.Add("操作失败，请重新尝试！");
            }
            else
            {
                // Produces one "gained" line per piece entry, skipping keys that have no
                // EquipPieceCfg.
                result.AddRange(msg.PiecesAdd.Select(item => new { item, 
                    cfg = CfgGenericity<EquipPieceCfg>.Get(item.Key) }).Where(a => a.cfg != null).Select(a => 
                    string.Format("获得{0}x{1}", a.cfg.Name, a.item.Value)));
                // Entries are matched by equipment Id against the ids echoed in the response.
                var dismantles = _all.Where(s => ids.Exists(t => s.Equip.Id == t)).ToList();
                dismantles.ForEach(s =>
                    {
                        // DestroyImmediate removes the object now rather than at the end of the
                        // frame, so the Reposition below does not lay out dismantled entries.
                        DestroyImmediate(s.Obj);
                        _all.Remove(s);
                        _list.Remove(s);
                        return;
                    });
                SetSelectAmount();
                _grid.GetComponent<UIGrid>().Reposition();
            }
            Common.ShowMany(result);
        }


        /// <summary>
        /// 设置选择数量
        /// </summary>
        private void SetSelectAmount()
        {
            _contentSelectAmount.GetComponent<UILabel>().text = _list.Count.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="obj"></param>
        private void OnEquipClick(GameObject obj)
        {
            // Clicking a selected entry deselects it and hides its Select marker; otherwise the
            // matching entry from _all is added and the marker is shown.
            if (_list.Exists(s => s.Obj == obj))
            {
                _list.RemoveAll(s => s.Obj == obj);
                obj.transform.Find("Select").gameObject.SetActive(false);
            }
            else
            {
                _list.Add(_all.Find(s => s.Obj == obj));
                obj.transform.Find("Select").gameObject.SetActive(true);
            }
            SetSelectAmount();
        }

        /// <summary>
        /// 内容-点击原地肯顶
        /// </summary>
        /// <param name="obj"></param>
        private void OnContentConfirmClick(GameObject obj)
        {
            if (_list.Count == 0)
            {
                var result = new List<string>();
                result.Add("请选择需要分解的装备");
                Common.ShowMany(result);
            }
            else
            {
                var pieceCfgs = CfgGenericity<EquipPieceCfg>.GetAllList();
                var all = new Dictionary<string, int>();
                _list.ForEach(s =>
                {
                // Uses the first piece config whose consumptions mention this equipment's CfgId;
                // equipment with no such config adds nothing to the estimate.
                var piece = pieceCfgs.Find(t => t.Consumptions.Exists(q => q.EquipId == s.Equip.CfgId));
                if (piece == null)
                    return;
                var consumption = piece.Consumptions.Find(q => q.EquipId == s.Equip.CfgId);
                // Sums the rounded 80% of NeedNum per piece name; for example, NeedNum 10 gives 8
                // and NeedNum 3 gives 2 (2.4 rounded), so both under one name total 10.
                if (all.ContainsKey(piece.Name))
                    all[piece.Name] += Mathf.RoundToInt(consumption.NeedNum*0.8f);
                else
                    all[piece.Name] = Mathf.RoundToInt(consumption.NeedNum*0.8f);
                });
        
                var result = new List<string>();
                // The [RRGGBB]…[-] tags are NGUI label color markup.
                result.Add(string.Format("[424242]分解[-] [0C5E1A]{0}[-] [424242]件装备[-]", _list.Count));
                result.Add("[424242]可获取[-]");
                result.AddRange(all.Select(s => string.Format("[0C5E1A]{0}x{1}[-]", s.Key, s.Value)));
        
                // The box receives the preview lines, this panel's type as the view it came from,
                // and the ids of the selected equipment.
                var param = new EquipDismantleBoxInfo
                {
                    Contents = result,
                    FromViews = new List<System.Type> { GetType() },
                    Equips = _list.Select(s => s.Equip.Id).ToList(),
                };
                ViewManager.Ins.ShowView<EquipDismantleBox>(500, param);
            }
        }
        /// <summary>
        /// 内容-点击关闭按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnContenCloseClick(GameObject obj)
        { 
            ViewManager.Ins.Destroy<EquipDismantlePanel>();
        }
        
        /// <summary>
        /// 添加点击
        /// </summary>
        private void AddClicks()
        {
            // The lambdas pass each button's own object to its handler, matching the
            // GameObject-taking signatures.
            _contentConfirm.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => { OnContentConfirmClick(_contentConfirm); }) });
            
            _contentClose.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => { OnContenCloseClick(_contentClose); }) });
        }
        
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent += OnSEquipDismantle;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvents()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent -= OnSEquipDismantle;
        }
        #region override
        
        /// <summary>
        /// Find must run before AddClicks, which uses the button objects it assigns.
        /// </summary>
        protected override void Awake()
        {
            Find();
            AddClicks();
            AddEvents();
            ViewManager.Ins.addView(this);
            base.Awake();
        }

        /// <summary>
        /// Unsubscribes so the equipment manager no longer calls OnSEquipDismantle on this panel
        /// after it is destroyed.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveEvents();
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// The grid entries are built here rather than in Awake, so CopyEquip runs when the view is
        /// shown.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            CopyEquip();
            base.onShow(param, childView);
        }
        
        #endregion
    }

    /// <summary>
    /// Links a piece of equipment to its cloned grid object, so a click or a response id can be
    /// traced back to either one.
    /// </summary>
    class SelectInfo
    {
        public GameObject Obj { get; set; }

        public Equipment Equip { get; set; }
    }
}
