/*
 * Lets the player pick up to three spare heroes as cost for upgrading another hero, then hands the
 * choice back to the upgrade panel. onShow receives a HeroQiangHuaInfo for the hero being
 * upgraded. Candidates are heroes that are not deployed and share its star level and quality; they
 * go to the grid's HerosManager, keyed by OrderNum. Clicks on grid cells toggle entries in
 * _mWidget3InfosList and renumber the badges. The third pick or the Close button calls
 * ReturnToJieJiePanel, which passes the list to HeroJinJiePanel.ShowAfterSelect and destroys this
 * panel, whose OnDestroy removes the click handlers added in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class JinJieSelect3Panel : View
    {
        private const int MaxCostHeroNum = 3;
        private HeroQiangHuaInfo _mFromInfo;

        private List<HeroInfo> _mNotBattleInfosList = new List<HeroInfo>();
        /// <summary>
        /// Candidates keyed by OrderNum starting at 1; filled once per Init and handed to
        /// HerosManager.
        /// </summary>
        private Dictionary<int, HeroWidgetInfo> _mSelectInfosDic = new Dictionary<int, HeroWidgetInfo>();
        // 已经选择的列表
        private List<HeroWidgetInfo> _mWidget3InfosList = new List<HeroWidgetInfo>();

        private Transform _mCurPanelTrans;
        private GameObject _mCloseObj;
        private Transform _mHerosGridTrans;

        public JinJieSelect3Panel() { }

        /// <summary>
        /// param must be a HeroQiangHuaInfo, since any other type makes the cast throw; null only
        /// logs an error and leaves the grid empty.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                _mFromInfo = (HeroQiangHuaInfo)param;
                Init();
            }
            else
            {
                Debug.LogError("Error:HeroJinJiePanel.onShow.param is null!");
            }
        }

        protected override void Awake()
        {
            base.Awake();

            FindObjs();
            AddDelegate();

            ViewManager.GetInstance().addView(this);
        }

        protected override void Start()
        {

        }

        private void FindObjs()
        {
            _mCurPanelTrans = transform;
            _mCloseObj = _mCurPanelTrans.FindChild("Close").gameObject;
            _mHerosGridTrans = _mCurPanelTrans.FindChild("HerosPanel/HerosGrid");
        }

        private void AddDelegate()
        {
            UIEventListener.Get(_mCloseObj).onClick += OnClick_Close;

            // Handlers are bound only to the grid children present at Awake; a child added later
            // gets no click handler.
            for (int i = 0, length = _mHerosGridTrans.childCount; i < length; i++)
            {
                UIEventListener.Get(_mHerosGridTrans.GetChild(i).gameObject).onClick += OnClick_Hero;
            }
        }

        protected override void onInit()
        {

        }

        private void Init()
        {
            InitData();
            InitShow();
        }

        private void InitData()
        {
            GetNotBattleInfosList();
            MakeSelcetInfoDic();
        }

        // 取得所有的未上阵的武将信息列表
        private void GetNotBattleInfosList()
        {
            _mNotBattleInfosList.Clear();
            // 取得所有未上阵的武将
            _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == EnumHeroStatus.HeroStatusNone).ToList();
            _mNotBattleInfosList.RemoveAll(t => t.Id == _mFromInfo.BaseInfo.Id);
        }

        private void InitShow()
        {
            _mHerosGridTrans.GetComponent<HerosManager>().Init(_mSelectInfosDic);
        }

        #region 具体方法
        // 界面的Close按钮被单击到
        private void OnClick_Close(GameObject clickObj)
        {
            // Turns the upgrade panel's 3D model back on before leaving; the current selection is
            // returned as it stands, possibly empty or partial.
            ViewManager.Ins.GetView<HeroQiangHuaPanel>().transform.Find("Model3D").gameObject.SetActive(true);
            // 对应的返回方法
            ReturnToJieJiePanel(_mWidget3InfosList);
        }

        // 返回时的对应方法
        private void ReturnToJieJiePanel(List<HeroWidgetInfo> widgetInfoList)
        {
            // FromWhich decides which panel's JinJie child receives the list: the
            // FuJiangQiangHuaPanel one, or HeroQiangHuaPanel for any other value.
            if (_mFromInfo.FromWhich == FromWhichPanel.FuJiangPanel)
            {
                ViewManager.Ins.GetView<FuJiangQiangHuaPanel>().transform.Find("JinJie").GetComponent<HeroJinJiePanel>().ShowAfterSelect(widgetInfoList);
            }
            else
            {
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().transform.Find("JinJie").GetComponent<HeroJinJiePanel>().ShowAfterSelect(widgetInfoList);

            }

            // Destroying the view triggers OnDestroy, which unhooks the handlers and nulls the
            // candidate collections; the list just passed on is not cleared.
            ViewManager.Ins.Destroy<JinJieSelect3Panel>();
        }

        // 武将头像被选中，对应的逻辑
        private void OnClick_Hero(GameObject clickObj)
        {
            // Once three are held, every click is ignored, including one that would deselect; in
            // practice the third pick has already closed the panel.
            if (_mWidget3InfosList.Count >= MaxCostHeroNum)
            {
                return;
            }

            // The clicked grid cell's first child carries the HeroWidget, and its WidgetInfo is
            // toggled in place.
            HeroWidgetInfo tempWidgetInfo = clickObj.transform.GetChild(0).GetComponent<HeroWidget>().WidgetInfo;
            

            tempWidgetInfo.IsSelect = !tempWidgetInfo.IsSelect;

            if (tempWidgetInfo.IsSelect)
            {
                _mWidget3InfosList.Add(tempWidgetInfo);
                // Reaching the limit returns at once, so the third card gets no highlight or badge
                // before the panel closes.
                if (_mWidget3InfosList.Count == MaxCostHeroNum)
                {
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().transform.Find("Model3D").gameObject.SetActive(true);
                    ReturnToJieJiePanel(_mWidget3InfosList);
                }
                else
                {
                    clickObj.transform.GetChild(0).FindChild("BK").GetComponent<UISprite>().spriteName = "WuJiangXuanZhong";
                    ReSortSelectCardNum();
                }
            }
            else
            {
                // Deselecting restores the default frame, hides the badge and removes the list
                // entry with the same OrderNum; OrderNum is unique per candidate, so at most one
                // entry matches.
                clickObj.transform.GetChild(0).FindChild("BK").GetComponent<UISprite>().spriteName = HeadFrame;
                clickObj.transform.GetChild(0).FindChild("Num").gameObject.SetActive(false);
                int count = _mWidget3InfosList.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    if (tempWidgetInfo.OrderNum == _mWidget3InfosList[i].OrderNum)
                    {
                        _mWidget3InfosList.RemoveAt(i);
                        break;
                    }
                }
                ReSortSelectCardNum();
            }
        }

        /// <summary>
        /// Badges follow grid order, not click order: the list is sorted by OrderNum and SelectNum
        /// is set to 1..n. E.g. picking OrderNum 5 and then 2 gives [2, 5], so OrderNum 2 shows
        /// XuanZe1 and OrderNum 5 shows XuanZe2. An empty list returns early because there is
        /// nothing to number.
        /// </summary>
        private void ReSortSelectCardNum()
        {
            if (_mWidget3InfosList.Count <= 0)
            {
                return;
            }

            var tempResult = _mWidget3InfosList.OrderBy(tempCardInfo => tempCardInfo.OrderNum);
            _mWidget3InfosList = tempResult.ToList();
            for (int i = 0; i < _mWidget3InfosList.Count; i++)
            {
                _mWidget3InfosList[i].SelectNum = i + 1;
                GameObject tempGameObj = FindWhichWidgetObj(_mWidget3InfosList[i].OrderNum);
                if (tempGameObj != null)
                {
                    tempGameObj.transform.FindChild("Num").GetComponent<UISprite>().spriteName = "XuanZe" + (i + 1);
                    tempGameObj.transform.FindChild("Num").gameObject.SetActive(true);
                }
            }
        }

        // 用OrderNum来获
        private GameObject FindWhichWidgetObj(int orderNum)
        {
            // Checks the first child of each grid cell and returns that widget object rather than
            // the cell; returns null when no widget has the OrderNum.
            for (int i = 0; i < _mHerosGridTrans.childCount; i++)
            {
                GameObject tempGameObj = _mHerosGridTrans.GetChild(i).GetChild(0).gameObject;
                if (tempGameObj.GetComponent<HeroWidget>().WidgetInfo.OrderNum == orderNum)
                {
                    return tempGameObj;
                }
            }

            return null;
        }

        // 制作需要选择的敌人或者武将的Dic字典
        private void MakeSelcetInfoDic()
        {
            // Only the chosen list is cleared here, so _mSelectInfosDic must already be empty,
            // because Add throws when a key from 1 upward already exists.
            _mWidget3InfosList.Clear();
            // 从武将信息列表,初始化, 取得等级最低的
            var tempWidget = _mNotBattleInfosList.Where(t => t.Cfg.StarLevel == _mFromInfo.BaseInfo.Cfg.StarLevel)
                                                .Where(s => s.Cfg.Quality == _mFromInfo.BaseInfo.Cfg.Quality)
                                                .OrderBy(i => i.getValue(ArmyPropertyType.ArmyPropertyPower));
            // Candidates must match the upgraded hero's star level and quality and are sorted by
            // ascending power, so OrderNum 1 goes to the weakest.
            List<HeroInfo> tempWidget3List = tempWidget.ToList();

            int length = tempWidget3List.Count;
            for (int i = 0; i < length; i++)
            {
                HeroWidgetInfo tempHeroWidgetInfo = new HeroWidgetInfo();
                tempHeroWidgetInfo.BaseInfo = tempWidget3List[i];
                tempHeroWidgetInfo.IsSelect = false;
                tempHeroWidgetInfo.OrderNum = i + 1;
                // SelectNum starts at -3 and receives 1 to 3 from ReSortSelectCardNum when the
                // hero is picked.
                tempHeroWidgetInfo.SelectNum = -3;
                _mSelectInfosDic.Add(i + 1, tempHeroWidgetInfo);
            }
        }

        #endregion

        protected override void onDestroy() {}
        /// <summary>
        /// Unity calls this when the object is destroyed. After Release both candidate collections
        /// are null, so this instance cannot run Init again.
        /// </summary>
        private void OnDestroy()
        {
            RemoveDelegate();
            Release();
        }

        private void RemoveDelegate()
        {
            UIEventListener.Get(_mCloseObj).onClick -= OnClick_Close;
            for (int i = 0, length = _mHerosGridTrans.childCount; i < length; i++)
            {
                UIEventListener.Get(_mHerosGridTrans.GetChild(i).gameObject).onClick -= OnClick_Hero;
            }
        }

        private void Release()
        {
            _mNotBattleInfosList.Clear();
            _mNotBattleInfosList = null;
            _mSelectInfosDic.Clear();
            _mSelectInfosDic = null;
        }

    }
}
