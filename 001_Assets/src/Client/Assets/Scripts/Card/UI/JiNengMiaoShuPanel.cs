/*
 * Popup that lists every skill in the same group as the hero's first skill, where the group is the
 * skill ID divided by 10. Each skill is one item, stacked vertically, with heights sized to the
 * description length. InitShow runs from Start and reads the HeroInfo stored by onShow. The item
 * matching the hero's quality gets a TopItemInScrollView. A left click that hits nothing, or hits
 * anything outside the grid's items and JiNengBK, destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI;
using System.Linq;
using Assets.Scripts.Public;

public class JiNengMiaoShuPanel : View
{
    private Camera _mMainCam2D;
    private Transform _mTransGrid = null;
    private HeroInfo _mCurHeroInfo = null;
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        this.FindObjs();
        this.AddDelegate();
    }

    /// <summary>
    /// Adds the offset to the current local position, so repeated calls accumulate.
    /// </summary>
    public void SetPos(Vector2 posOffset)
    {
        Vector3 pos = transform.localPosition;
        pos = new Vector3(pos.x + posOffset.x, pos.y + posOffset.y, pos.z);
        transform.localPosition = pos;
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        if (param != null)
        {
            this._mCurHeroInfo = (HeroInfo)param;
        }
        else
        {
            Debug.LogError("Error:JiNengMiaoShuPanel.onShow Param Is Null!");
        }
    }

    private void FindObjs()
    {
        this._mMainCam2D =  GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        this._mTransGrid = transform.Find("SkillsPanel/SkillsGrid");
    }

    private void AddDelegate()
    {
        
    }

    protected override void Start()
    {
        base.Start();
        this.InitShow();
    }

    protected override void onInit()
    {

    }

    private void InitShow()
    {
        // Skills are grouped by integer division by 10; for example, a first skill of 1231 gathers
        // every skill from 1230 to 1239.
        int oldSkillId = this._mCurHeroInfo.Cfg.Skills[0];
        int tempInt = oldSkillId / 10;
        var temSkillList = cfg.SkillCfgs.GetAllList().FindAll((t) => {return t.CfgId / 10 == tempInt;});
        List<cfg.SkillCfg> skillCfgs = Enumerable.ToList(temSkillList);
        int len = skillCfgs.Count;
        if (len > 0)
        {
            int maxCharInOneRow = 16;
            float itemHeight = 40;
            float rowHeight = 18;
            float yDet = 0;
            string itemPrefab = "UI/ActiveSkillItem";
            GameObject itemPrefabGo = Resources.Load(itemPrefab) as GameObject;
            if (itemPrefabGo != null)
            {
                UIGrid grid = this._mTransGrid.GetComponent<UIGrid>();
                for (int i = 0; i < len; i++)
                {
                    GameObject itemGo = Instantiate(itemPrefabGo) as GameObject;
                    itemGo.transform.parent = grid.transform;
                    itemGo.transform.localPosition = Vector3.zero + new Vector3(0, -yDet, 0);
                    itemGo.transform.localEulerAngles = Vector3.zero;
                    itemGo.transform.localScale = Vector3.one;
                    itemGo.name = i.ToString();

                    GameObject goname = itemGo.transform.Find("Name").gameObject;
                    string upLevel = Assets.Scripts.Public.Utils.GetString(11902) + skillCfgs[i].Name + Assets.Scripts.Public.Utils.GetString(11903);
                    View.SetUISpriteName(goname, upLevel, false);
                    Common.ShowTextAsPinZhi(goname.GetComponent<UILabel>(), upLevel, i + 1);
                    string desc = skillCfgs[i].Desc;
                    UILabel descLab = itemGo.transform.Find("Desc").GetComponent<UILabel>();
                    BoxCollider descBoxCollider = descLab.gameObject.AddMissingComponent<BoxCollider>();
                    descLab.text = desc;
                    // Row count is the description length divided by 16, rounded up: 20 characters
                    // give 2 rows, 16 give 1, and an empty description gives 0.
                    int extraRowCount = desc.Length % maxCharInOneRow == 0 ? desc.Length / maxCharInOneRow : desc.Length / maxCharInOneRow + 1;
                    // Each item sits below the previous one by 40, plus 18 per row, plus a gap of
                    // 5; with 2 rows the next item starts 81 lower.
                    yDet += itemHeight + extraRowCount * rowHeight + 5;
                    // The collider grows with the row count, so clicks on a long description hit
                    // the item instead of counting as background in Update.
                    descBoxCollider.center = new Vector3(130.73f, -(extraRowCount - 1) * rowHeight + 8.5f, -3);
                    descBoxCollider.size = new Vector3(470.5f, itemHeight + rowHeight * extraRowCount + 15, 1);
                }
                grid.Reposition();
                this.TopCurrentSkill(grid);
            }
        }
    }

    private void TopCurrentSkill(UIGrid grid)
    {
        // Quality q selects the q-th item; if q exceeds the number of items, nothing is marked.
        int childIndex = this._mCurHeroInfo.Cfg.Quality - 1;
        if (childIndex >= grid.transform.childCount)
        {
            return;
        }
        GameObject curSkillBk = grid.GetChild(childIndex).gameObject;
        GameObject topGo = curSkillBk.transform.Find("Name").gameObject;
        TopItemInScrollView topItemInScrollViewScript = curSkillBk.AddComponent<TopItemInScrollView>();
        topItemInScrollViewScript.transTarget = topGo.transform;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // 从摄像机发射一条射线到点击的位置  
            Vector3 f = Input.mousePosition;
            f.z = 0;
            Ray ray = this._mMainCam2D.ScreenPointToRay(f);
            RaycastHit hit;
            // The ray is cast from the UI camera through the click point, with a range of 200
            // units.
            bool isHit = Physics.Raycast(ray, out hit, 200);
            // Item colliders sit two levels below SkillsGrid, so clicks on a description or on
            // JiNengBK keep the popup open, while any other collider closes it.
            if (isHit == false)
            {
                //背景
                ViewManager.Ins.Destroy<JiNengMiaoShuPanel>();
            }
            else if (hit.collider.transform.parent.parent.name.Equals("SkillsGrid") == false && hit.collider.name.Equals("JiNengBK") == false)
            {
                //背景
                ViewManager.Ins.Destroy<JiNengMiaoShuPanel>();
            }
        }
    }

    protected override void onDestroy()
    {
    }

    void OnDestroy()
    {
        this.RemoveDelegate();
    }

    private void RemoveDelegate()
    {

    }
}
