/*
 * Shows a head-picture chooser in three grids: one picture per distinct model among the player's
 * heroes, one couple picture when married, and a league section whose list gets no entries here.
 * Awake reduces each grid to a single hidden template child. Each enable refills the ID lists and
 * rebuilds the grids by cloning the template per ID, naming each clone after its ID and loading
 * its icon from AvatarCfg. Clicking a clone parses the name back into the ID, asks AvatarMgr to
 * change the avatar and closes the panel.
 */
using Assets.Scripts.Avatar;
using cfg;
using System.Collections.Generic;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using GameServer.Proto.Public;
using System.Linq;
using Assets.Scripts;


public class UIChangeRoleHead : Assets.Scripts.UI.View
{
	UIGrid mGridHeadHero;
	UIGrid mGridHeadCouple;
    UIGrid mGridHeadLeague;
	GameObject goHeadItemHero;
	GameObject goHeadItemCouple;
    GameObject goHeadItemLeague;
    UIScrollView mScrollView;
    UITable mTable;

    /// <summary>
    /// The hero list is never cleared, so it grows across enables; the Contains check in SetData
    /// keeps IDs unique.
    /// </summary>
    List<int> listHeroIdHero = new List<int>();
    List<int> listHeroIdCouple = new List<int>();
    List<int> listHeroIdLeague = new List<int>();

	void Awake()
	{
        mGridHeadHero = transform.Find("subd_yi/ScrollView/Table/HeroHead/subd_HeroIcon").GetComponent<UIGrid>();
        mGridHeadCouple = transform.Find("subd_yi/ScrollView/Table/CoupleHead/subd_HeroIcon").GetComponent<UIGrid>();
        mGridHeadLeague = transform.Find("subd_yi/ScrollView/Table/LeagueHead/subd_HeroIcon").GetComponent<UIGrid>();
        ResetGrid(mGridHeadHero, ref goHeadItemHero);
        ResetGrid(mGridHeadCouple, ref goHeadItemCouple);
        ResetGrid(mGridHeadLeague, ref goHeadItemLeague);

        mScrollView = transform.Find("subd_yi/ScrollView").GetComponent<UIScrollView>();
        mTable = transform.Find("subd_yi/ScrollView/Table").GetComponent<UITable>();

		UIEventListener.Get(transform.Find("subd_san/subd_button_close/buttonBkclose").gameObject).onClick = OnClickClose;
	}
    /// <summary>
    /// Destroys the first child until one remains, so the last child becomes the template: with 4
    /// children, index 0 is removed three times. DestroyImmediate is needed because childCount must
    /// drop on each pass; a deferred Destroy would leave the count unchanged and never end the
    /// loop.
    /// </summary>
    void ResetGrid(UIGrid grid,ref GameObject itemTemplate)
    {
        while (grid.transform.childCount > 1)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
        itemTemplate = grid.GetChild(0).gameObject;
        itemTemplate.SetActive(false);
    }



	void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Init();
	}

	void Init()
	{
        SetData();
        ShowDisplay();
	}

    void SetData()
    {
        List<HeroInfo> AllListFormMgr = Singleton<HeroMgr>.Instance.GetAllList();

        for (int i = 0; i < AllListFormMgr.Count; i++)
        {
            // Several heroes can share a model, so IDs are deduplicated; ModelId is also the key
            // looked up in AvatarCfg.
            int modelID = AllListFormMgr[i].Cfg.ModelId;
            if (listHeroIdHero.Contains(modelID)) { continue; }
            listHeroIdHero.Add(modelID);
        }

        int yaNum = 10000;
        int bellaNum = 10001;

        // Cleared and refilled each time: one ID chosen by RoleMgr.Sex when the marriage state is
        // Couple, otherwise empty.
        listHeroIdCouple.Clear();
        if (Singleton<MarriageMgr>.Instance.State == EnumMarriageState.EnumMarriageState_Couple)
        {
            if (Singleton<RoleMgr>.Instance.Sex == true)
            {
                listHeroIdCouple.Add(yaNum);
            }
            else
            {
                listHeroIdCouple.Add(bellaNum);
            }
        }
    }

    void ShowDisplay()
    {
        // ClearItems removes only active children, so the inactive template survives every
        // rebuild.
        ClearItems(mGridHeadHero);
        ClearItems(mGridHeadCouple);
        ClearItems(mGridHeadLeague);

        ShowGridDisplay(listHeroIdHero, goHeadItemHero, mGridHeadHero);
        ShowGridDisplay(listHeroIdCouple, goHeadItemCouple, mGridHeadCouple);
        ShowGridDisplay(listHeroIdLeague, goHeadItemLeague, mGridHeadLeague);

        // The table is repositioned after each grid has laid out its items so the section heights
        // are current, then the scroll view is reset.
        mTable.Reposition();
        mScrollView.ResetPosition();
    }

    private void ShowGridDisplay(List<int> listId,GameObject goItemTemplate,UIGrid goGrid)
    {
        for (int i = 0; i < listId.Count; i++)
        {
            GameObject go = Instantiate(goItemTemplate) as GameObject;
            // The name carries the ID, which OnClickChangeHead reads back with int.Parse.
            go.name = listId[i].ToString();
            go.SetActive(true);

            goGrid.AddChild(go.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            AvatarCfg CfgAvatar = CfgGenericity<AvatarCfg>.Get(listId[i]);
            Assets.Scripts.UI.View.SetUISpriteName(go.transform.Find("HEROIcon").gameObject, CfgAvatar.AtlasUrl, CfgAvatar.IconUrl, false, false);

            UIEventListener.Get(go).onClick = OnClickChangeHead;
        }

        goGrid.Reposition();
    }


	void OnClickChangeHead(GameObject go)
	{
		int headId = int.Parse(go.name);
		Singleton<AvatarMgr>.Instance.ChangeAvatar(headId);
		gameObject.SetActive(false);
    }

    void ClearItems(UIGrid grid)
    {
        // Children are collected first and destroyed afterwards, because destroying while walking
        // by index would shift the remaining children and skip some.
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform ItemTransform = grid.transform.GetChild(i);

            if (ItemTransform.gameObject.activeSelf)
            {
                list.Add(ItemTransform);
            }
        }
        foreach (var item in list)
        {
            DestroyImmediate(item.gameObject);
        }
    }
}
