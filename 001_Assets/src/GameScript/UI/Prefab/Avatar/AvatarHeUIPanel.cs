/*
 * Shows another player's profile from an SGetInfo passed to onShow: name, avatar icon, id, power,
 * points, friendship value, one tech-completion percentage and up to six troop slots. Awake finds
 * the child objects by path, attaches click handlers and registers the view with ViewManager.
 * onShow stores the param and runs Init, which fills the info block and then the formation. The
 * close button and the BanTouMing background both destroy the panel through ViewManager. Clicking
 * a slot's frame opens a WuJiangTips for that slot's troop, and OnDestroy detaches the handlers
 * that AddDelegate attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Avatar;
using Assets.Scripts.JJC;
using Assets.Scripts.Tips;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Chat;
using UnityEngine;

namespace Assets.Scripts.Avatar
{
    public class AvatarHeUIPanel : Assets.Scripts.UI.View
    {
        Transform _transform;

        GameObject _roleInfo;
        UILabel _name;
        UISprite _touXiang;
        UILabel _txtId;
        UILabel _txtZhanDouLi;
        UILabel _txtJiFen;

        GameObject _zhenRongList;
        GameObject _hideZhenRong;
        List<GameObject> _wuJiangList = new List<GameObject>();
        /// <summary>
        /// Number of formation slots; FindZhenRong looks up exactly this many WuJiang children, and
        /// ShowZhenRong can fill at most this many.
        /// </summary>
        private int _wuJiangCount = 6;

        GameObject _ibtnGuanBi;

        /// <summary>
        /// Set only in onShow from a non-null param; ShowInfo and ShowZhenRong dereference it, so
        /// it must be set before Init runs.
        /// </summary>
        SGetInfo _getInfo;

        private GameObject _banTouMing;

        GameObject _mQingYiObj;
        GameObject _mTongYongObj;
        GameObject _mQiangBingObj;
        GameObject _mQiBingObj;
        GameObject _mGongBingObj;
        protected override void Awake()
        {
            base.Awake();
            // FindObj has to run before AddDelegate, which reads _ibtnGuanBi and _banTouMing and
            // walks _wuJiangList to attach handlers.
            FindObj();
            AddDelegate();
            UI.ViewManager.Ins.addView(this);
        }

        protected override void Start()
        {

        }
        protected override void onInit()
        {
            
        }


        protected override void onDestroy()
        {

        }
        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param skips Init, so whatever the panel last showed stays on screen.
            if (param != null)
            {
                _getInfo = (SGetInfo)param;
                Init();
            }
        }
        #region 初始化
        void FindObj()
        {
            _transform = transform;

            _roleInfo = _transform.FindChild("RoleInfo").gameObject;
            _name = _roleInfo.transform.FindChild("Name").GetComponent<UILabel>();
            _touXiang = _roleInfo.transform.FindChild("TouXiang").GetComponent<UISprite>();
            _txtId = _roleInfo.transform.FindChild("txt_ID").GetComponent<UILabel>();
            _txtZhanDouLi = _roleInfo.transform.FindChild("txt_ZhanDouLi").GetComponent<UILabel>();
            _txtJiFen = _roleInfo.transform.FindChild("txt_JiFen").GetComponent<UILabel>();
            _ibtnGuanBi = _transform.FindChild("ibtn_GuanBi").gameObject;

            _banTouMing = _transform.FindChild("bg_spr/BanTouMing").gameObject;

            FindZhenRong();

            _mQingYiObj = _transform.FindChild("RoleInfo/txt_YouQingZhi").gameObject;
            _mTongYongObj = _transform.FindChild("RoleInfo/txt_TongYong").gameObject;
            _mQiangBingObj = _transform.FindChild("RoleInfo/txt_Qiang").gameObject;
            _mQiBingObj = _transform.FindChild("RoleInfo/txt_Qi").gameObject;
            _mGongBingObj = _transform.FindChild("RoleInfo/txt_Gong").gameObject;
        }

        void FindZhenRong()
        {
            _zhenRongList = _transform.FindChild("ZhenRong/ZhenRongList").gameObject;
            _hideZhenRong = _transform.FindChild("HideZhenRong").gameObject;

            for (var i = 0; i < _wuJiangCount; i++)
            {
                // The child names are 1-based while the list is 0-based: i = 0 finds Grid/WuJiang1
                // and i = 5 finds Grid/WuJiang6.
                _wuJiangList.Add(_zhenRongList.transform.FindChild("Grid/WuJiang" + (i + 1)).gameObject);
            }
        }

        public void Init()
        {
            ShowInfo();
            ShowZhenRong();
        }
        #endregion

        #region 显示信息

        void ShowInfo()
        {
            _name.text = _getInfo.Name;
            // The avatar id is looked up in CfgAvatar, and that entry's IconUrl becomes the head
            // sprite.
            var avacfg = CfgAvatar.Get(_getInfo.AvatarId);
            _touXiang.spriteName = avacfg.IconUrl;
            _txtId.text = _getInfo.Id.ToString();
            _txtZhanDouLi.text = _getInfo.Power.ToString();
            _txtJiFen.text = _getInfo.JjcPoints.ToString();

            GameObject shuZiObj = _transform.Find("NeiRongBiaoTiTiao1/ShowImageShuZi").gameObject;
            GameObject dengJiObj = _transform.Find("NeiRongBiaoTiTiao1/ShowImageDengJi").gameObject;

            Common.ShowZhanLiLevel(dengJiObj, "XinXiTiaoAltas", shuZiObj, "XinXiTiaoAltas", true, _getInfo.Power);

            SetLabelText(_mQingYiObj, _getInfo.FriendShipVal.ToString());

             // With no tech data, all four labels read "0.0%" and the method returns before
             // computing any ratio.
             if (_getInfo.Techs == null)
             {
                 SetLabelText(_mTongYongObj, "0.0%");
                 SetLabelText(_mQiangBingObj, "0.0%");
                 SetLabelText(_mQiBingObj, "0.0%");
                 SetLabelText(_mGongBingObj, "0.0%");
                 return;
             }
             // Sums every tech level and divides by the combined maximum from TypeMaxLevelsCount,
             // formatted to two decimals. For example, levels summing to 40 out of a maximum of
             // 160 gives "25.00%". The same string is written to all four labels.
             var levelList  = _getInfo.Techs.Select(s => s.Value).ToList();
             var count = CountTypeLevel(levelList);
             var maxLevelsCount = TypeMaxLevelsCount();
             var str = ((((float)count) / ((float)maxLevelsCount)) * 100).ToString("f2") + "%";
             SetLabelText(_mTongYongObj, str);
             string strq = str;
             string strqi = str;
             string strg = str;
             SetLabelText(_mQiangBingObj, strq);
             SetLabelText(_mQiBingObj, strqi);
             SetLabelText(_mGongBingObj, strg);
        }

        /// <summary>
        /// Returns the plain sum of the list, or 0 for an empty list.
        /// </summary>
        int CountTypeLevel(List<int> levelsList)
        {
            int count = 0;
            for (int i = 0; i < levelsList.Count; i++)
            {
                count += levelsList[i];
            }
            return count;
        }
        /// <summary>
        /// Adds the MaxLev of eight fixed CfgJiYi entries. Every one of those ids must exist in the
        /// config for the percentage in ShowInfo to be computed.
        /// </summary>
        int TypeMaxLevelsCount()
        {
            int count = 0;
            count = CfgJiYi.Get(10100).MaxLev + CfgJiYi.Get(10200).MaxLev + CfgJiYi.Get(10300).MaxLev +
                CfgJiYi.Get(10400).MaxLev + CfgJiYi.Get(10500).MaxLev + CfgJiYi.Get(10600).MaxLev +
                CfgJiYi.Get(10700).MaxLev + CfgJiYi.Get(10800).MaxLev;
            return count;
        }

        /// <summary>
        /// With no troop list, the HideZhenRong placeholder is shown in place of the slot grid.
        /// Otherwise, troops are gathered by PositionId 1 through 6 in order, skipping empty
        /// positions, and packed into the slots from the first one. For example, troops at
        /// positions 2 and 5 fill WuJiang1 and WuJiang2. If two troops share a position, List.Find
        /// keeps only the first.
        /// </summary>
        void ShowZhenRong()
        {
            var zhenList = _getInfo.Troops;
            if (zhenList == null)
            {
                _hideZhenRong.SetActive(true);
                _zhenRongList.SetActive(false);
                return;
            }

            List<Troop> zhenRongList = new List<Troop>();

            for (var i = 1; i < 7; i++)
            {
                Troop t = zhenList.Find(s => s.PositionId == i);
                if (t != null)
                {
                    zhenRongList.Add(t);
                }
            }
            // zhenRongList holds at most six entries, so the index always stays within
            // _wuJiangList. Slots beyond the count are not touched here.
            for (var i = 0; i < zhenRongList.Count; i++)
            {
                var zhen = _wuJiangList[i].GetComponent<ShowZhenRong>();
                zhen.Init(zhenRongList[i]);
            }

            zhenRongList.Clear();
            zhenRongList = null;
        }

        #endregion

        #region 事件

        void OnCloseClick()
        {
            AudioMgr.Instance.PlayClickButton();
            UI.ViewManager.Ins.Destroy<AvatarHeUIPanel>();
        }

        void OnBanTouMingClick(GameObject go)
        {
            UI.ViewManager.Ins.Destroy<AvatarHeUIPanel>();
        }

		void OnClick_HeroKuang(GameObject clickObj)
		{
            // The click lands on the WangJiangKuang frame, and the troop is read from the
            // ShowZhenRong component on its parent slot. A slot with no troop does nothing.
            Troop troop = clickObj.transform.parent.GetComponent<ShowZhenRong>().TroopInfo;
		    if (troop == null)
		    {
		        return;
		    }
            UI.ViewManager.Ins.ShowView<WuJiangTips>(-1, new CardTipsInfo() { TroopInfo = troop, ClickedTrans = clickObj.transform }, false);
		}

        #endregion

        #region 注册事件
        void AddDelegate()
        {
            // The close handler is attached through the button-animation helper, not through a
            // UIEventListener.
            var delList = new List<EventDelegate>();
            delList.Add(new EventDelegate(OnCloseClick));
            PublicFunExt.AttachButtonAnimation(_ibtnGuanBi, delList);

            UIEventListener _banTouMingListener = UIEventListener.Get(_banTouMing);
            _banTouMingListener.onClick += OnBanTouMingClick;

            for (var i = 0; i < _wuJiangList.Count; i++)
            {
                GameObject heroKuang = _wuJiangList[i].transform.Find("WangJiangKuang").gameObject;
                UIEventListener heroKuangListener = UIEventListener.Get(heroKuang);
                heroKuangListener.onClick += OnClick_HeroKuang;
            }
        }
        /// <summary>
        /// This is Unity's OnDestroy message, separate from the onDestroy override above, which is
        /// empty.
        /// </summary>
        public void OnDestroy()
        {
            RemoveDelegate();
        }

        void RemoveDelegate()
        {
            var delList = new List<EventDelegate>();
            delList.Remove(new EventDelegate(OnCloseClick));

            // Detaches the same background and slot handlers that AddDelegate attached, looking up
            // each slot frame again by the same path.
            UIEventListener _banTouMingListener = UIEventListener.Get(_banTouMing);
            _banTouMingListener.onClick -= OnBanTouMingClick;

            for (var i = 0; i < _wuJiangList.Count; i++)
            {
                GameObject heroKuang = _wuJiangList[i].transform.Find("WangJiangKuang").gameObject;
                UIEventListener heroKuangListener = UIEventListener.Get(heroKuang);
                heroKuangListener.onClick -= OnClick_HeroKuang;
            }
        }
        #endregion
    }
}
