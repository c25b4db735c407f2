/*
 * Lets the player pick up to four unequipped items as material for upgrading a target item, then
 * hands the picks back to the upgrade panel. Awake finds the child widgets, wires the buttons and
 * builds one tile per candidate item. onShow then receives the shared EquipUpgradeInfo, hides the
 * target's tile and restores earlier picks. Item clicks toggle tiles in the pick list and refresh
 * the count and experience labels. Confirming writes the picks into Costs before reopening
 * EquipUpgradePanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    /// <summary>
    /// The same instance is passed between the upgrade panel and this selection panel, so the Costs
    /// set here are what the upgrade panel receives.
    /// </summary>
    public class EquipUpgradeInfo
    {
        public EquipUpgradeInfo()
        {
        }

        public EquipUpgradeInfo(Equipment target)
        {
            Target = target;
        }

        public EquipUpgradeInfo(Equipment target, Equipment[] costs)
        {
            Target = target;
            Costs = costs;
        }

        public Equipment Target { get; set; }

        public Equipment[] Costs { get; set; }

        public List<Type> FromViews { get; set; }

        public bool IsRecast { get; set; }

        public List<Equipment> ChangeList { get; set; }
    }

    public class EquipUpgradeSelectPanel : View
    {
        private GameObject _close;
        private GameObject _confirm;
        private GameObject _selectAmount;

        private UISprite _expBg;
        private UILabel _expAmount;

        private GameObject _grid;
        private GameObject _copy;

        private EquipUpgradeInfo _info;


        /// <summary>
        /// Holds one entry per tile built in Init and maps a clicked GameObject or an Equipment
        /// back to its entry.
        /// </summary>
        private List<EquipSelectInfo> _selectList;
        /// <summary>
        /// The current picks in click order, never more than four; their equipment becomes Costs on
        /// confirm.
        /// </summary>
        private List<EquipSelectInfo> _tmpList;

        private void Find()
        {
            _close = transform.Find("Close").gameObject;
            _confirm = transform.Find("Confirm").gameObject;
            _selectAmount = transform.Find("Select/Txt").gameObject;
            _expAmount = transform.Find("Exp/Txt").gameObject.GetComponent<UILabel>();
            _expBg = transform.Find("Exp/ExpBg").gameObject.GetComponent<UISprite>();
            _grid = transform.Find("EquipsPanel/Grid").gameObject;
            _copy = _grid.transform.Find("Copy").gameObject;
        }

        /// <summary>
        /// The picks are copied into Costs in click order before the upgrade panel is shown again
        /// with the same info object.
        /// </summary>
        private void OnConfirmClick(GameObject obj)
        {
            ViewManager.Ins.Destroy<EquipUpgradeSelectPanel>();
            _info.Costs = _tmpList.Select(s => s.Equip).ToArray();
            ViewManager.Ins.ShowView<EquipUpgradePanel>(30, _info, false);
        }

        /// <summary>
        /// Leaves Costs untouched, so cancelling keeps the material choice the upgrade panel
        /// already had.
        /// </summary>
        private void OnCloseClick(GameObject obj)
        {
            ViewManager.Ins.Destroy<EquipUpgradeSelectPanel>();
            ViewManager.Ins.ShowView<EquipUpgradePanel>(30, _info, false);
        }

        private void AddClickEvents()
        {
            _close.AttachButtonAnimation(new List<EventDelegate>() { new EventDelegate(() => OnCloseClick(_close)) });
            _confirm.AttachButtonAnimation(new List<EventDelegate>(){new EventDelegate(() => OnConfirmClick(_confirm))});
        }

       
        /// <summary>
        /// Builds one tile per item whose IsUsing is false, ordered by ExpTotal, by cloning the
        /// Copy template under the grid. A null clone is skipped and gets no entry in _selectList.
        /// </summary>
        private IEnumerator Init()
        {
            var equips = Singleton<EquipmentMgr>.Instance.Equipments.Where(s => s.IsUsing == false).OrderBy(s => s.ExpTotal).ToList();
            
            _selectList = new List<EquipSelectInfo>();
            _tmpList = new List<EquipSelectInfo>();

            equips.ForEach(s =>
            {
                var obj = Instantiate(_copy) as GameObject;
                if (obj == null)
                {
                    return;
                }

                var itemLv = obj.transform.Find("ItemLv").GetComponent<UILabel>();
                var itemBg = obj.transform.Find("Border").GetComponent<UISprite>();
                var name = obj.transform.Find("Name").GetComponent<UILabel>();
                var icon = obj.transform.Find("Icon").GetComponent<UISprite>();
                
                // Level 0 shows no label; level 3 shows "+3".
                itemLv.text = s.Level == 0 ? string.Empty : string.Format("+{0}", s.Level);
                
                string atlasName;
                string spriteName;
                s.GetBorderSprite(out atlasName, out spriteName);
                Utils.SetSprite(itemBg, atlasName, spriteName);
                
                Common.ShowTextAsPinZhi(name, s.EquipmentCfg.Name, (int)s.Quality);
                Utils.SetSprite(icon, s.EquipmentCfg.Icon, s.EquipmentCfg.IconName);

                // Each clone is parented and activated inside the loop, so UIGrid.Reposition after
                // the loop lays out every tile at once.
                obj.transform.parent = _grid.transform;

                obj.SetActive(true);
                
                // Each tile reports clicks with its own GameObject, which OnItemClick matches
                // against the Obj of each entry.
                UIEventListener.Get(obj).onClick += this.OnItemClick;

                _selectList.Add(new EquipSelectInfo(obj, s));
            });
            _grid.GetComponent<UIGrid>().Reposition();
            
            yield return true;
        }
        
        private void SetChooseAmount()
        {
            _selectAmount.GetComponent<UILabel>().text = string.Format("{0}", _tmpList.Count);
        }

        private void SetExpAmount()
        {
            // Sums ExpTotal over the picks and formats the sum with the invariant culture.
            var content = _tmpList.Sum(s => s.Equip.ExpTotal).ToString(CultureInfo.InvariantCulture);
            _expAmount.text = content;
            ResizeExpBg(content);
        }

        private void ResizeExpBg(string content)
        {
        }

        /// <summary>
        /// Toggles a tile. A picked tile is removed and its Select marker hidden. An unpicked tile
        /// is added only while fewer than four are picked, so a fifth click changes nothing.
        /// </summary>
        private void OnItemClick(GameObject obj)
        {
            var selObj = obj.transform.Find("Select").gameObject;
            
            if (_tmpList.Exists(s => s.Obj == obj))
            {
                _tmpList.RemoveAll(s => s.Obj == obj);
                selObj.SetActive(false);
            }
            else
            {
                if (_tmpList.Count != 4)
                {
                    _tmpList.Add(_selectList.Find(s => s.Obj == obj));
                    selObj.SetActive(true);
                }
            }
            
            SetChooseAmount();
            SetExpAmount();

            // Reaching four picks confirms at once: the fourth click closes the panel and returns
            // all four as Costs.
            if (_tmpList.Count == 4)
            {
                OnConfirmClick(obj);
            }
        }

        /// <summary>
        /// Turns on the Select marker of the tile for each given item; every item is expected to
        /// have an entry in _selectList.
        /// </summary>
        private void InitClickItems(Equipment[] items)
        {
            if (items == null || items.Length == 0) return;

            var objs = items.Select(s => _selectList.Find(t => t.Equip == s));

            foreach (var item in objs)
            {
                item.Obj.transform.Find("Select").gameObject.SetActive(true);
            }
        }

        protected override void Awake()
        {
            Find();

            AddClickEvents();

            // All of Init's work comes before its only yield, and StartCoroutine runs a coroutine
            // up to its first yield right away. So _selectList is filled before Awake returns and
            // onShow can search it.
            StartCoroutine(Init());

            ViewManager.Ins.addView(this);
            
            base.Awake();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            var info = param as EquipUpgradeInfo;

            if (info == null)
            {
                return;
            }

            _info = info;

            // Hides the target's own tile so it cannot be picked as material for itself.
            var obj = _selectList.Find(s => s.Equip == _info.Target);
            if (obj != null)
            {
                obj.Obj.SetActive(false);
            }
            if (info.Costs != null && info.Costs.Length != 0)
            {
                // Restores earlier picks, both in the list and through the markers set next, so
                // reopening the panel keeps the previous Costs.
                _tmpList.AddRange(_info.Costs.Select(s => _selectList.Find(t => t.Equip == s)));
            }
            InitClickItems(info.Costs);
            // The labels are refreshed after the restore so they count the restored picks.
            SetExpAmount();
            SetChooseAmount();

            base.onShow(param, childView);
        }

        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }
    }
}
