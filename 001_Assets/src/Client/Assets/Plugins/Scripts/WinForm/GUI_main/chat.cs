/*
 * A view showing another player's profile and lineup. Awake registers it with ViewManager, caches
 * its widgets, hides the lineup template, and wires the close button to destroy this view. onShow
 * takes an SGetInfo. ShowData renders only when that Id is in FriendMgr.AllFriends, taking level,
 * VIP and sex from the friend record and name, avatar, power, points and troops from SGetInfo.
 * Troops at positions 1 to 6 are cloned from the template into the grid in position order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Chat;

public class UICheckFriendInfo : Assets.Scripts.UI.View
{
    private UISprite mSpriteRoleIcon;
    private UILabel mRoleName;
    private UILabel mVIP;
    private UILabel mLabelHeadLevel;
    private UISprite mSpriteHeadSex;
    private UILabel mScore;
    private UILabel mFightValue;

    private UIGrid mGridHead;
    private GameObject mHeadItem;
    private GameObject mGoHeadList;
    private GameObject mGoNoHeadTip;

    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
    }
    /// <summary>
    /// Every path must exist or Find returns null and GetComponent throws. The lineup template
    /// lives inside the grid and is deactivated so it serves only as the source for clones.
    /// </summary>
    private void FindObjs()
    {
        mSpriteRoleIcon = transform.Find("subd_yi/subd_Heard1/HeroIcon").GetComponent<UISprite>();
        mRoleName = transform.Find("subd_yi/txt_Name").GetComponent<UILabel>();
        mVIP = transform.Find("subd_yi/subd_Heard1/VIP").GetComponent<UILabel>();
        mLabelHeadLevel = transform.Find("subd_yi/subd_Heard1/Level").GetComponent<UILabel>();
        mSpriteHeadSex = transform.Find("subd_yi/subd_Heard1/Sex").GetComponent<UISprite>();
        mScore = transform.Find("subd_yi/subd_kJiFen/txt_ShuL").GetComponent<UILabel>();
        mFightValue = transform.Find("subd_yi/txt_ZhanDouLi").GetComponent<UILabel>();

        mGridHead = transform.Find("subd_er/ScrollView/Grid").GetComponent<UIGrid>();
        mHeadItem = transform.Find("subd_er/ScrollView/Grid/subd_HeroIcon").gameObject;
        mGoHeadList = transform.Find("subd_er/ScrollView").gameObject;
        mGoNoHeadTip = transform.Find("subd_er/Tip").gameObject;
        mHeadItem.SetActive(false);

        // onClick is assigned with =, which replaces any handler already on that listener.
        UIEventListener.Get(transform.Find("subd_san/subd_button_close/buttonBk").gameObject).onClick = delegate(GameObject go)
        {
            Assets.Scripts.UI.ViewManager.Ins.Destroy<UICheckFriendInfo>();
        };
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {

    }

    private void OnDestroy()
    {
        RemoveDelegate();
    }

    void OnClose(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<SettingMainPanel>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // A non-null param must be an SGetInfo, or the cast throws InvalidCastException; a null
        // param leaves the view unfilled.
        if (param != null)
        {
            ShowData((SGetInfo)param);
        }
    }

    private void ShowData(SGetInfo info)
    {
        // SingleOrDefault returns null for a player who is not a friend, and then nothing is
        // shown. If two friends share the same Id, it throws InvalidOperationException.
        GameServer.Proto.Protocol.Friends.SFriend dataInfo = Singleton<Assets.Scripts.Friend.FriendMgr>.Instance.AllFriends.SingleOrDefault(s => s.Id == info.Id);
        if (dataInfo == null)
        {
            return;
        }
        mRoleName.text = info.Name;
        cfg.AvatarCfg cfgData = cfg.CfgGenericity<cfg.AvatarCfg>.Get(info.AvatarId);
        SetUISpriteName(mSpriteRoleIcon.gameObject, cfgData.AtlasUrl, cfgData.IconUrl);
        mFightValue.text = string.Format("战斗力: {0}", info.Power);
        mScore.text = info.JjcPoints.ToString();
        mLabelHeadLevel.text = dataInfo.Level.ToString();
        mVIP.text = dataInfo.VipLv.ToString();
        SetUISpriteName(mSpriteHeadSex.gameObject, "CommonUIAtlas", (dataInfo.Sex) ? "male" : "female");

        // Both parts are hidden first, then exactly one is shown: the tip when Troops is null, the
        // list otherwise. An empty but non-null list shows the list with no entries.
        mGoNoHeadTip.SetActive(false);
        mGoHeadList.SetActive(false);
        List<Troop> troops = info.Troops;
        if (troops == null)
        {
            mGoNoHeadTip.SetActive(true);
            return;
        }
        mGoHeadList.SetActive(true);
        List<Troop> team = new List<Troop>();
        // Positions are scanned from 1 to 6, taking the first troop found at each and skipping
        // empty positions. The team therefore follows position order: troops at positions 4 and 2
        // give the team [2, 4].
        for (int i = 1; i < 7; ++i)
        {
            Troop playerTroop = troops.Find(t => t.PositionId == i);
            if (playerTroop != null)
            {
                team.Add(playerTroop);
            }
        }
        for (int i = 0; i < team.Count; i++)
        {

            // Each clone is activated, named by its index, added to the grid and reset to unit
            // scale. Reposition after the loop lays out all the clones at once.
            GameObject go = Instantiate(mHeadItem) as GameObject;
            go.name = i.ToString();
            go.SetActive(true);
            mGridHead.AddChild(go.transform);

            go.transform.localScale = Vector3.one;

            // The card config is fetched by CfgId for the model id, the quality and, below, the
            // star level.
            int modelID = cfg.CardsCfg.Get(team[i].CfgId).ModelId;
            int quality = cfg.CardsCfg.Get(team[i].CfgId).Quality;
            string headFrame = HeadFrame + quality.ToString();
            SetUISpriteName(go.transform.Find("HeroIcon").gameObject, "Head", cfg.CfgGenericity<cfg.HeroModelCfg>.Get(modelID).headSprite);
            go.transform.Find("txt_DengJi").GetComponent<UILabel>().text = team[i].Level.ToString();
            go.transform.Find("StarIcon").gameObject.GetComponent<StarSet>().SetNum(cfg.CardsCfg.Get(team[i].CfgId).StarLevel);
        }
        mGridHead.Reposition();
    }
}
