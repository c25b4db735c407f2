/*
 * Builds the avatar-frame window, with one grid of owned frames and one of unowned frames. Init
 * finds the children, makes sure the purchase panel carries a GouMaiTouXiangKuang component, loads
 * the two row prefabs, subscribes handlers and then rebuilds both grids from AvatarMgr's lists.
 * Clicking an unowned row passes its AvatarID to the purchase panel's Init. When AvatarMgr raises
 * SPurchaseAvatarEvent, the whole Init runs again so both grids show the new ownership. Closing
 * through the button or the backdrop hides the window and calls OnDestroy to detach the handlers,
 * including the AvatarMgr subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cfg;
using GameServer.Proto;
using Protocol = GameServer.Proto.Protocol;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;

namespace Assets.Scripts.Avatar
{
    //头像框界面
    public class TouXiangKuang : MonoBehaviour
    {
        private Transform _transform;

        //已经拥有
        private GameObject _YiYongYouList;
        //未拥有
        private GameObject _weiYongYouList;

        private GameObject _ibtnGuanBi;

        private GameObject _banTouMing;

        /// <summary>
        /// Child purchase panel; its GouMaiTouXiangKuang component is shared by every unowned row
        /// click.
        /// </summary>
        private GameObject _gouMaiTouXiangKuang;

        /// <summary>
        /// Row prefabs loaded in FindObj and cloned once per entry in the matching AvatarMgr list.
        /// </summary>
        GameObject _mAvatarHave;
        GameObject _mAvatarNotHave;


        private void FindObj()
        {
            _transform = transform;
            _YiYongYouList = _transform.FindChild("YiYongYouList").gameObject;
            _weiYongYouList =_transform.FindChild("WeiYongYouList").gameObject;
            _ibtnGuanBi = _transform.FindChild("ibtn_GuanBi").gameObject;
            _banTouMing = _transform.FindChild("BanTouMing").gameObject;
            _gouMaiTouXiangKuang = _transform.FindChild("GouMaiTouXiangKuang").gameObject;

            // Added only when absent, so the repeated Init calls made after each purchase do not
            // stack extra components on the panel.
            if (_gouMaiTouXiangKuang.GetComponent<GouMaiTouXiangKuang>() == null)
            {
                _gouMaiTouXiangKuang.AddComponent<GouMaiTouXiangKuang>();
            }

            // The as cast yields null when the loaded asset is not a GameObject, which is why the
            // Show methods null-check each clone.
            _mAvatarHave = Resources.Load("UI/AvatarHave") as GameObject;
            _mAvatarNotHave = Resources.Load("UI/AvatarNotHave") as GameObject;
        }

        /// <summary>
        /// Order matters: FindObj supplies the objects and prefabs that AddDelegate and both Show
        /// methods use.
        /// </summary>
        public void Init()
        {
            FindObj();
            AddDelegate();
            //显示头像框
            ShowTouXiangKuang();

            //已拥有
            ShowYiYongYou();

            //未拥有
            ShowWeiYongYou();
        }

        //头像框表现
        private void ShowTouXiangKuang()
        {
            gameObject.SetActive(true);
        }

        #region 显示已经拥有的
        private void ShowYiYongYou()
        {
            // The grid is emptied first so a rebuild replaces rows instead of appending; with 3
            // owned frames before a purchase and 4 after, the grid ends with 4 rows, not 7.
            UIGrid grid = _YiYongYouList.transform.FindChild("Grid").GetComponent<UIGrid>();
            View.DestroyAllChildren(grid.gameObject);

            var list = Singleton<AvatarMgr>.Instance.HaveRoleAvatarList;
            foreach (var item in list)
            {
                // Instantiate returns Object, so the as cast and null check guard the AddChild and
                // AddComponent calls below.
                GameObject HaveAvatar = Instantiate(_mAvatarHave) as GameObject;
                if (HaveAvatar != null)
                {
                    grid.AddChild(HaveAvatar.transform);
                    AvatarHave scp = HaveAvatar.AddComponent<AvatarHave>();
                    // Each owned row receives its list entry and this window's GameObject.
                    scp.Init(item, gameObject);
                }
            }
            // Setting repositionNow and then calling Reposition lays the rows out in this frame
            // rather than waiting for the grid's next update.
            grid.repositionNow = true;
            grid.Reposition();
        }
        #endregion
        #region 显示未拥有的
        private void ShowWeiYongYou()
        {
            UIGrid grid = _weiYongYouList.transform.FindChild("Grid").GetComponent<UIGrid>();
            View.DestroyAllChildren(grid.gameObject);

            var list = Singleton<AvatarMgr>.Instance.HaveNotAvatarList;
            foreach (var item in list)
            {
                GameObject HaveAvatarNot = Instantiate(_mAvatarNotHave) as GameObject;
                if (HaveAvatarNot != null)
                {
                    grid.AddChild(HaveAvatarNot.transform);
                    AvatarNotHave scp = HaveAvatarNot.AddComponent<AvatarNotHave>();
                    scp.Init(item);
                    UIEventListener listener = UIEventListener.Get(HaveAvatarNot);
                    // Plain assignment is enough because each clone is new and has no earlier
                    // listener.
                    listener.onClick = OnAvatarNotHaveClick;
                }
            }
            grid.repositionNow = true;
            grid.Reposition();
        }

        /// <summary>
        /// go is the clicked row; its AvatarNotHave component supplies the AvatarID handed to the
        /// purchase panel.
        /// </summary>
        private void OnAvatarNotHaveClick(GameObject go)
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            GouMaiTouXiangKuang scp = _gouMaiTouXiangKuang.GetComponent<GouMaiTouXiangKuang>();
            scp.Init(go.GetComponent<AvatarNotHave>().AvatarID);
        }

        #endregion

        private void OnCloseClick()
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            gameObject.SetActive(false);
            OnDestroy();
        }

        private void OnBanTouMingClick(GameObject go)
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// 获取头像广播的分发
        /// </summary>
        /// <param name="mgr"></param>
        private void OnPurchaseAvatarEvent(Protocol.SPurchaseAvatar mgr)
        {
            Init();
        }

        #region Delegate

        private void AddDelegate()
        {
            List<EventDelegate> closeOnClick = new List<EventDelegate>();
            closeOnClick.Add(new EventDelegate(OnCloseClick));
            PublicFunExt.AttachButtonAnimation(_ibtnGuanBi, closeOnClick);

            UIEventListener.Get(_banTouMing).onClick += OnBanTouMingClick;

           
            // Subscribes to a singleton event, so this window keeps receiving purchase events
            // until RemoveDelegate runs.
            Singleton<AvatarMgr>.Instance.SPurchaseAvatarEvent += OnPurchaseAvatarEvent;
        }

        public void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            List<EventDelegate> closeOnClick = new List<EventDelegate>();
            closeOnClick.Remove(new EventDelegate(OnCloseClick));

            UIEventListener.Get(_banTouMing).onClick -= OnBanTouMingClick;

            // Removing this subscription on close stops purchases from rebuilding a hidden window.
            Singleton<AvatarMgr>.Instance.SPurchaseAvatarEvent -= OnPurchaseAvatarEvent;

        }

        #endregion
    }
}
