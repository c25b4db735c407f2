/*
 * Shows a hero's pairing bonuses. Each CombineHeroCell fills one row for a partner group, picks
 * which hero of that group to show and, on click, opens CombineHeroDescPanel with the same hero
 * and group. The cell lists every config in the group and defaults to the first. It then switches
 * to a group member deployed in the current formation, other than the hero itself. The panel gets
 * those two ids through InParam in onShow. It clones its hidden row template once per hero in the
 * group and writes each hero's bonus toward the opened hero's group.
 */
using UnityEngine;
using cfg;
using System.Collections.Generic;
using Assets.Scripts.UI;
using System.Linq;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Card
{
    public class CombineHeroCell : MonoBehaviour
    {
        public GameObject Root; public GameObject Bg; public GameObject HeadFrame; public GameObject HeadIcon;
        public GameObject Star; public GameObject LevelFrame; public GameObject Desc; public GameObject ClickBtn;

        private int _mHeroCfgId;    //groupId代表的其中一个
        /// <summary>
        /// Group id of the partner heroes for _mHeroCfgId; FillCell matches it against
        /// HeroCfg.GroupId.
        /// </summary>
        private int _mMeCombineHero;

        private int _mShowHeroCfgId;    //我们实际拥有的,也是显示的
        
        /// <summary>
        /// Caches child objects by fixed paths under Bg. FillCell calls this again, so
        /// AddComponentIfNotExist keeps Star from gaining a second StarSet.
        /// </summary>
        void Awake()
        {
            Root = this.gameObject;
            Bg = transform.Find("Bg").gameObject;
            HeadFrame = transform.Find("Bg/HeroHead/HeroFrame").gameObject;
            HeadIcon = transform.Find("Bg/HeroHead/HeroIcon").gameObject;
            Star = transform.Find("Bg/HeroHead/StarIcon").gameObject;
            View.AddComponentIfNotExist<StarSet>(Star);
            LevelFrame = transform.Find("Bg/HeroHead/LevelFrame").gameObject;
            // Hidden here; nothing in this class turns it back on.
            LevelFrame.SetActive(false);
            Desc = transform.Find("Bg/Desc").gameObject;
            ClickBtn = transform.Find("Bg/ClickBtn").gameObject;
        }

        /// <summary>
        /// heroCfgId is the hero this row belongs to, and combineHero is the group id of its
        /// partners. Awake runs first so the child references exist before anything below uses
        /// them.
        /// </summary>
        public void FillCell(int heroCfgId, int combineHero)
        {
            Awake();
            _mHeroCfgId = heroCfgId;
            _mMeCombineHero = combineHero;

            List<int> heroCfgIds = new List<int>();
            List<HeroCfg> heroCfgs = HeroCfgs.AllList.Where(s => s.GroupId == _mMeCombineHero).ToList();
            heroCfgs.ForEach(t => { heroCfgIds.Add(t.CfgId); });

            // OrderBy with a constant key keeps the list order, so this is the group's first
            // config, or 0 when the group has none. The next call may replace it.
            _mShowHeroCfgId = heroCfgIds.OrderBy(t => true).ToList().FirstOrDefault();
            // Called for its side effect: when a deployed partner is found, it becomes
            // _mShowHeroCfgId.
            CheckTroopsHaveCombineHero();

            HeroCfg meHeroCfg = HeroCfg.Get(_mHeroCfgId);
            HeroCfg showHeroCfg = HeroCfg.Get(_mShowHeroCfgId);
            // The shown hero must carry a context for this hero's group. Otherwise Find returns
            // null and the property reads below throw.
            cfg.CombineHeroContext context = showHeroCfg.CombineHeroContexts.Find(s => s.HeroGroupId == meHeroCfg.GroupId);
            string bgAltas = "KuangAtlas";
            string bgSprite = "WuJiang" + showHeroCfg.Quality;
            HeroModelCfg modelCfg = cfg.HeroModelCfg.Get(showHeroCfg.ModelId);
            string atlas = modelCfg.headAtlas;
            string sprite = modelCfg.headSprite;
            string name = showHeroCfg.Name;
            string descStr = string.Empty;
            name = Common.GetColorStringAsPinZhi(showHeroCfg.Quality, name);
            // [33cd62]...[-] is an NGUI colour tag. APT_Init_Hp1 bonuses print as a flat number
            // and all others as a percent, so PropertyAdd 10 shows as +10 or +10%.
            if (context.PropertyType != ArmyPropertyType.APT_Init_Hp1)
            {
                descStr = string.Format(
                "和{0}一同出战\n{1}  [33cd62]+{2}%[-]", name, Common.GetArmyPropertyTypeName(context.PropertyType), context.PropertyAdd);
            }
            else
            {
                descStr = string.Format(
                 "和{0}一同出战\n{1}  [33cd62]+{2}[-]", name, Common.GetArmyPropertyTypeName(context.PropertyType), context.PropertyAdd);
            }
            View.SetLabelText(Desc, descStr);
            View.SetUISpriteName(HeadFrame, bgAltas, bgSprite, false, false);
            View.SetUISpriteName(HeadIcon, atlas, sprite, false, false);
            Star.GetComponent<StarSet>().SetNum(showHeroCfg.StarLevel);
            // Assigning with = replaces the handler from an earlier fill, so refilling a reused
            // cell does not stack clicks.
            UIEventListener.Get(ClickBtn).onClick = OnClickBtn;
        }

        /// <summary>
        /// true 有 false 没有
        /// </summary>
        /// <returns>有这个人</returns>
        private bool CheckTroopsHaveCombineHero()
        {
            // Rebuilds the group's config id list, then copies the formation's troops so the
            // removal below leaves the formation itself unchanged.
            List<int> heroCfgIds = new List<int>();
            List<HeroCfg> heroCfgs = HeroCfgs.AllList.Where(s => s.GroupId == _mMeCombineHero).ToList();
            heroCfgs.ForEach(t => { heroCfgIds.Add(t.CfgId); });
            Formation form = Singleton<BuZhen.FormationMgr>.Instance.GetFormation();
            List<Troop> tmpTroops = new List<Troop>();
            foreach (var troop in form.Troops)
            {
                tmpTroops.Add(troop);
            }

            //排除自身
            tmpTroops.RemoveAll(s => s.CfgId == _mHeroCfgId);
            // Either nothing is deployed or only the hero itself is: keep the default shown id.
            if(tmpTroops.Count == 0)
            {
                return false;
            }
            // The first troop in formation order whose config is in the group wins; later matches
            // are not looked at.
            foreach(var troop in tmpTroops)
            {
                if(heroCfgIds.Contains(troop.CfgId))
                {
                    //如果出战队伍中有这个人,那我们就将兽人设置为这个id--最大程度体现能力
                    _mShowHeroCfgId = troop.CfgId;
                    return true;
                }
            }
            return false;
        }

        private void OnClickBtn(GameObject go)
        {
            // The group id comes from the shown hero's config, which belongs to _mMeCombineHero's
            // group when it was picked from that group's list.
            HeroCfg cfg = HeroCfg.Get(_mShowHeroCfgId);
            CombineHeroDescPanel.InParam param = new CombineHeroDescPanel.InParam()
            {
                HeroCfgId = _mHeroCfgId,
                CombineHeroGroupId = cfg.GroupId
            };
            ViewManager.GetInstance().ShowView<CombineHeroDescPanel>(350, param);
        }

        private void Destroy()
        {
            UIEventListener.Get(ClickBtn).onClick = null;
        }
    }

    /// <summary>
    /// Plain holder for the same two ids that CombineHeroDescPanel.InParam carries.
    /// </summary>
    public class CombineHeroDecContext
    {
        public int HeroCfgId;
        public int CombineHeroGroupId;
    }

    public class CombineHeroDescPanel : View
    {
        //---挂标签
        private UITable mTableItems; private UIScrollView mScrollView; private GameObject mItemTemplate;
        //---真正数据
        CombineHeroDescPanel.InParam mInParam;

        /// <summary>
        /// Registers with ViewManager, then caches the table. A click on the UIMask child closes
        /// the panel through ViewManager.Ins.Destroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
            gameObject.AddComponent<UIMask>();
            UIEventListener.Get(transform.Find("UIMask").gameObject).onClick = delegate(GameObject go)
            {
                ViewManager.Ins.Destroy<CombineHeroDescPanel>();
            };
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            // param must be an InParam: the cast throws for any other type, and a null leaves
            // mInParam null so ShowData fails.
            mInParam = (CombineHeroDescPanel.InParam)param;
            ShowData();
        }

        private void FindObjs()
        {
            mScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            mTableItems = transform.Find("ScrollView/Table").GetComponent<UITable>();
            // Leaves only the last child as the row template. DestroyImmediate is needed because
            // Destroy waits until the frame ends, so childCount would never drop and the loop
            // would not end.
            while (mTableItems.transform.childCount > 1)
            {
                DestroyImmediate(mTableItems.transform.GetChild(0).gameObject);
            }
            mItemTemplate = mTableItems.transform.GetChild(0).gameObject;
            // Kept inactive so ClearItems, which destroys only active children, does not remove
            // it.
            mItemTemplate.SetActive(false);
        }   

        /// <summary>
        /// Moves the panel by posOffset in local space; z is kept.
        /// </summary>
        public void SetPos(Vector2 posOffset)
        {
            Vector3 pos = transform.localPosition;
            pos = new Vector3(pos.x + posOffset.x, pos.y + posOffset.y, pos.z);
            transform.localPosition = pos;
        }

        private void ClearItems()
        {
            // Children are collected first and destroyed afterwards, so the child list does not
            // change while it is being walked.
            List<Transform> activeItems = new List<Transform>();
            foreach (Transform child in mTableItems.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    activeItems.Add(child);
                }
            }

            foreach (Transform child in activeItems)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        private void ShowData()
        {
            ClearItems();
            HeroCfg meHeroCfg = HeroCfg.Get(mInParam.HeroCfgId);
            List<int> heroCfgIds = HeroCfg.GetGroupHeroCfgIds(mInParam.CombineHeroGroupId);
            for (int i = 0; i < heroCfgIds.Count; i++)
            {
                // One row per config id in the group, named by its index.
                GameObject go = Instantiate(mItemTemplate) as GameObject;
                go.SetActive(true);
                go.name = i.ToString();
                // Setting parent keeps the world position, so local position and scale are reset
                // to put the row at the table's origin before Reposition lays it out.
                go.transform.parent = mTableItems.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                UIEventListener.Get(go).onClick = OnClickItem;
                HeroCfg hero = HeroCfg.Get(heroCfgIds[i]);
                string nameStr = hero.Name;
                nameStr = Common.GetColorStringAsPinZhi(hero.Quality, nameStr);
                go.transform.Find("CombineHero").GetComponent<UILabel>().text = string.Format("和 {0} 一同上阵", nameStr);
                // As in the cell, each listed hero must have a context for the opened hero's
                // group. Here the bonus prints without a % sign or colour.
                cfg.CombineHeroContext context = hero.CombineHeroContexts.Find(t => t.HeroGroupId == meHeroCfg.GroupId);
                go.transform.Find("AddDesc").GetComponent<UILabel>().text = string.Format("{0} {1}", Common.GetArmyPropertyTypeName(context.PropertyType), context.PropertyAdd);
            }
            // Rows are laid out first, then the scroll view is reset so it starts at the beginning
            // of the rebuilt list.
            mTableItems.Reposition();
            mScrollView.ResetPosition();
        }

        private void OnClickItem(GameObject go)
        {

        }

        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        private void AddDelegate()
        {

        }

        private void RemoveDelegate()
        {

        }

        public class InParam
        {
            /// <summary>
            /// The hero the panel was opened for; its GroupId selects each listed hero's context.
            /// </summary>
            public int HeroCfgId;
            /// <summary>
            /// Group whose heroes are listed, one row each.
            /// </summary>
            public int CombineHeroGroupId;
        }
    }
}
