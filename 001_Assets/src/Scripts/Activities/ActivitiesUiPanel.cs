/*
 * Builds the activities popup by cloning one hidden template icon for each active
 * ActivitiesIconPositionCfg entry. It lays the clones out in a grid and sizes the background to
 * fit. Each icon's config name picks its click handler by the pattern name plus OnClick. A star
 * effect on an icon marks a claimable reward: it is set in Awake from ActivitiesMgr state and
 * updated by ActivitiesMgr pick-result events, which are subscribed in Start and removed in
 * onDestroy. While the panel exists the scene's ObjColliders object is deactivated.
 */
namespace Assets.Scripts.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using cfg;
    using GameServer.Proto.Protocol.Activities;
    using Public;
    using UI;
    using UnityEngine;

    public class ActivitiesUiPanel : View
    {
        /// <summary>
        /// Gap in pixels added between neighbouring icons by Reposition, horizontally and
        /// vertically.
        /// </summary>
        private const float OffsetX = 10.1f;
        private const float OffsetY = 10f;
        /// <summary>
        /// Per-icon background cell size and padding terms used by the ResizeBg formula.
        /// </summary>
        private const int BgWidthUnit = 95;
        private const int BgHeightUnit = 90;
        private const int LeftRightThread = 15;
        private const int TopDownThread = 10;
        private Transform _copy;
        private Transform _bg;
        private Transform _location;
        private List<ItemCell> _icons; 
        private GameObject _townBudings;

        /// <summary>
        /// Largest Row and Index among active configs; ResizeBgAfterSetUnvisible decrements them to
        /// size the background after icons are hidden.
        /// </summary>
        private int _mMaxRow;
        private int _mMaxIndex;

        private void Find()
        {
            _copy = transform.FindChild("Location/Copy");
            _bg = transform.FindChild("Location/BackGround");
            _location = transform.FindChild("Location");
            // Deactivated in Awake and reactivated in onDestroy, so this object must exist in the
            // scene when the panel is created.
            _townBudings = GameObject.Find("scenes/scene/ObjColliders").gameObject;
        }

        private void InitIcons()
        {
            _icons = new List<ItemCell>();
            // Only configs with IsActive get icons, and at least one must be active, because Max
            // throws on an empty sequence.
            var cfgs = CfgGenericity<ActivitiesIconPositionCfg>.GetAllList().FindAll(s => s.IsActive);
            _mMaxIndex = cfgs.Select(t => t.Index).ToList().Max();
            _mMaxRow = cfgs.Select(t => t.Row).ToList().Max();
            var copyPos = _copy.position;
            cfgs.ForEach(s =>
            {
                var item = new ItemCell() {Row = s.Row, Column = s.Index};
                // Clones are made while the template is still active, so they start active; the
                // template is hidden only after the loop.
                var icon = Instantiate(_copy.gameObject) as GameObject;
                if (icon == null) return;
                // The name is the lookup key for OpenAnimation, SetGiftChangeObjEnable and the
                // OnClick binding in BindListeners.
                icon.name = s.Name;
                icon.transform.parent = _location;
                // Starts at the template's world position; Reposition then sets the final local
                // position.
                icon.transform.position = new Vector3(copyPos.x, copyPos.y, copyPos.z);
                icon.transform.localScale = new Vector3(1, 1, 1);
                var anim = icon.transform.FindChild("Animation/UISlicedSprite");
                anim.GetComponent<UISprite>().SetSprite(s.Atlas, s.Sprite);
                item.GameObject = icon;
                _icons.Add(item);
            });
            Reposition(_icons);
            _copy.gameObject.SetActive(false);
        }

        private void OpenAnimation(string objName, bool isOpen)
        {
            var cell = _icons.Find(s => s.GameObject.name == objName);
            var animObj = cell.GameObject.transform.FindChild("Animation/UISlicedSprite/UI_Activity_star_2").gameObject;
            if (animObj != null)
            {
                animObj.SetActive(isOpen);
            }
        }

        /// <summary>
        /// Places cells on a grid that grows left and down from the template's local position. The
        /// row offset uses the row's index among the distinct Row values, not the Row value itself,
        /// and columns follow sorted order within the row. Example with a 95-wide sprite: the third
        /// icon (j = 2) sits at x - 95*2 - 10.1*2 = x - 210.2. The widest row and the row count
        /// then size the background.
        /// </summary>
        private void Reposition(List<ItemCell> cells)
        {
            var pos = _copy.localPosition;
            var copySprite = _copy.GetComponent<UISprite>();
            var rows = cells.Select(s => s.Row).Distinct().ToArray();
            var maxColumn = 0;
            for (var i = 0; i < rows.Length; i++)
            {
                var items = cells.Where(s => s.Row == rows[i]).OrderBy(s => s.Column).ToArray();

                for (var j = 0; j < items.Length; j++)
                {
                    var newPos = new Vector3(pos.x, pos.y, 0);
                    newPos.x += -copySprite.width*j - OffsetX*j;
                    newPos.y += -copySprite.height*i - OffsetY*i;
                    items[j].GameObject.transform.localPosition = newPos;
                }
                maxColumn = items.Length > maxColumn ? items.Length : maxColumn;
            }
            ResizeBg(maxColumn, rows.Length);
        }

        /// <summary>
        /// Width = 95*x + 10*(x - 1) + 15 and height = 90*y + 10*(y - 1) + 10; for 3 columns and 2
        /// rows that gives 320 by 200.
        /// </summary>
        private void ResizeBg(int x, int y)
        {
            var bgSprite = _bg.GetComponent<UISprite>();
            bgSprite.width = BgWidthUnit*x + TopDownThread*(x - 1) + LeftRightThread;
            bgSprite.height = BgHeightUnit*y + TopDownThread*(y - 1) + TopDownThread;
        }

        /// <summary>
        /// Shrinks the background from the config maxima. Each icon that is not active in the
        /// hierarchy lowers the column count by one, and the row count drops by one only when that
        /// count reaches exactly zero. Example: max index 4, max row 2 and one hidden icon give
        /// ResizeBg(3, 2).
        /// </summary>
        private void ResizeBgAfterSetUnvisible()
        {
            for (var i =0; i < _icons.Count; i++)
            {
                if (!_icons[i].GameObject.activeInHierarchy)
                {
                    _mMaxIndex --;
                    if (_mMaxIndex == 0)
                    {
                        _mMaxRow --;
                    }
                }
            }
            ResizeBg(_mMaxIndex, _mMaxRow);
        }

        /// <summary>
        /// These public handlers are reached by method name from BindListeners, so a rename must
        /// match the config entry's name. Each opens its panel and then closes the activities
        /// popup.
        /// </summary>
        public void DailyLoginOnClick()
        {
            ViewManager.Ins.ShowView<DailyLoginRewardUIPanel>();
            MainUIPanel.CloseActivitiesBtn();
        }

        public void SevenDaysLoginOnClick()
        {
            ViewManager.Ins.ShowView<SevenDaysLoginUIPanel>();
            MainUIPanel.CloseActivitiesBtn();
        }

        public void GiftChangeOnClick()
        {
            ViewManager.Ins.ShowView<LiBaoDuiHuanUIPanel>();
            MainUIPanel.CloseActivitiesBtn();
        }

        public void GiftPackOnClick()
        {
            Debug.LogError("GiftPackOnClick~~~~~~~~~~~~~~~~");
        }

        private void BindListeners()
        {
            _icons.ForEach(s =>
            {
                var name = s.GameObject.name;
                var eventList = new List<EventDelegate>();
                // Resolves the handler by method name at runtime; an icon named DailyLogin calls
                // DailyLoginOnClick.
                eventList.Add(new EventDelegate(this, string.Format("{0}OnClick", name)));
                s.GameObject.AttachButtonAnimation(eventList);
            });
        }

        /// <summary>
        /// A successful daily pick clears the DailyLogin star.
        /// </summary>
        private void OnSPickDaliyLogin(SPickDaliyLogin msg)
        {
            if (!msg.IsSuccess)
            {
                return;
            }
            OpenAnimation("DailyLogin", false);
        }

        private void OnSPick7DaysRewards(SPick7DaysRewards msg)
        {
            if (!msg.IsSuccess)
            {
                return;
            }
            // The star stays on while ActivitiesMgr still lists claimable seven-day rewards.
            OpenAnimation("SevenDaysLogin", Singleton<ActivitiesMgr>.Instance.SvDaysLoginRewardCanPickList.Count != 0);
        }

        private void OnSPickGift(SPickLiBaoDuiHuan msg)
        {
            if (!msg.IsSuccess)
            {
                return;
            }
            OpenAnimation("GiftChange", false);
        }

        private void AddEvents()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickDailyLogin += OnSPickDaliyLogin;
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards += OnSPick7DaysRewards;
            Singleton<ActivitiesMgr>.Instance.OnSPickGift += OnSPickGift;
        }

        private void RemoveEvents()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPickDailyLogin -= OnSPickDaliyLogin;
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards -= OnSPick7DaysRewards;
            Singleton<ActivitiesMgr>.Instance.OnSPickGift -= OnSPickGift;
        }

        /// <summary>
        /// Order matters: Find supplies the template and container that InitIcons clones into, and
        /// the icons must exist before listeners are bound and stars are set. The background is
        /// resized last so that hidden icons are already counted.
        /// </summary>
        protected override void Awake()
        {
            Find();
            InitIcons();
            BindListeners();
            ViewManager.GetInstance().addView(this);
            _townBudings.SetActive(false);
            OpenAnimation("DailyLogin", !Singleton<ActivitiesMgr>.Instance.IsDailyLoginRewardPicked);
            OpenAnimation("SevenDaysLogin", Singleton<ActivitiesMgr>.Instance.SvDaysLoginRewardCanPickList.Count != 0);
            OpenAnimation("GiftChange", false);
            SetGiftChangeObjEnable();
            base.Awake();
            ResizeBgAfterSetUnvisible();
        }

        /// <summary>
        /// Only switches GiftChange on; with the guide open the icon keeps whatever state it
        /// already had.
        /// </summary>
        private void SetGiftChangeObjEnable()
        {
            var cell = _icons.Find(s => s.GameObject.name == "GiftChange");
            var obj = cell.GameObject;
            var isOpenNewGuide = Main.Ins.IsOpenGuide;
            if (isOpenNewGuide) //当开新手引导时，礼品兑换按钮不显示
            {
                return;
            }
            obj.SetActive(true);
        }


        /// <summary>
        /// Undoes Awake and Start by restoring the scene colliders and unsubscribing the pick
        /// events.
        /// </summary>
        protected override void onDestroy()
        {
            _townBudings.SetActive(true);
            RemoveEvents();
        }

        protected override void onInit()
        {
        }

        protected override void Start()
        {
            AddEvents();
            base.Start();
        }

        private void Update()
        {
            // Runs every frame and passes all configured icon names, active or not, to
            // ClickBgClose; its callback closes the activities popup.
            var items = cfg.CfgGenericity<cfg.ActivitiesIconPositionCfg>.GetAllList().Select(s => s.Name);
            Public.Utils.ClickBgClose(this, items, s =>
            {
                MainUIPanel.CloseActivitiesBtn();
            });
            
        }
    }

    /// <summary>
    /// Grid slot for one icon; Row and Column come from the config's Row and Index.
    /// </summary>
    internal class ItemCell
    {
        public GameObject GameObject;
        public int Row;
        public int Column;
    }
}
