/*
 * Manages the four servant slots of one hero. It creates one FuJiangCellItem for each
 * EnumServantType value 0 to 3, on children named FuJiang0 to FuJiang3. Init stores the
 * HeroQiangHuaInfo, sets the left and right arrow visibility, and initializes every slot with the
 * master id from BaseInfo. Awake subscribes to three HeroMgr server-response events, and OnDestroy
 * unsubscribes from them. Each handler logs when the message looks wrong but still refreshes one
 * slot. That slot is the one named by HeroMgr.ExchangeServantContextObj, and the handler releases
 * that context only afterwards.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using cfg;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Servant;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 副将面板管理器
    /// </summary>
    public class FuJiangPanel : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Loop bound for the slot children. Casting 0 to 3 to EnumServantType gives the dictionary
        /// keys.
        /// </summary>
        private const int MaxServantCount = 4;

        private Dictionary<EnumServantType, FuJiangCellItem> _mFuJiangCellItemDic;
        private HeroQiangHuaInfo _mFromInfo;

        private Transform _mCurTrans;
        private GameObject _mLeftOneBtn;
        private GameObject _mRightOneBtn;
       
        #endregion

        private void Awake()
        {
            FindObjs();
            AddDelegate();
        }

        private void FindObjs()
        {
            _mCurTrans = transform;
            _mFuJiangCellItemDic = new Dictionary<EnumServantType, FuJiangCellItem>();

            for (int i = 0; i < MaxServantCount; i++)
            {
                string cellStr = "FuJiang" + i;
                // AddComponentIfNotExist reuses a FuJiangCellItem already present on the prefab
                // child instead of adding a second one.
                _mFuJiangCellItemDic[(EnumServantType) i] = UI.View.AddComponentIfNotExist<FuJiangCellItem>(_mCurTrans.Find(cellStr).gameObject);
            }

            _mLeftOneBtn = _mCurTrans.Find("ZuoJianTou").gameObject;
            _mRightOneBtn = _mCurTrans.Find("YouJianTou").gameObject;
        }

        private void AddDelegate()
        {
            List<EventDelegate> leftOneCallbackList = new List<EventDelegate>();
            leftOneCallbackList.Add(new EventDelegate(OnClick_LeftOneBtn));
            _mLeftOneBtn.AttachButtonAnimation(leftOneCallbackList);

            List<EventDelegate> rightOneCallbackList = new List<EventDelegate>();
            rightOneCallbackList.Add(new EventDelegate(OnClick_RightOneBtn));
            _mRightOneBtn.AttachButtonAnimation(rightOneCallbackList);

            // HeroMgr is a singleton that outlives this panel, so these subscriptions must be
            // removed in RemoveDelegate.
            Singleton<HeroMgr>.Instance.OnSGetOnServantEvent += OnSGetOnServantEvent;
            Singleton<HeroMgr>.Instance.OnSReplaceServantEvent += OnSReplaceServantEvent;
            Singleton<HeroMgr>.Instance.OnSGetOffServantEvent += OnSGetOffServantEvent;
        }

        private void Start()
        {
        }

        public void Init(HeroQiangHuaInfo fromInfo)
        {
            _mFromInfo = fromInfo;
            // Init must follow Awake, because InitShow walks the dictionary that FindObjs fills.
            InitShow();
        }


        private void InitShow()
        {
            SetLeftRightBtnBk();

            foreach (var item in _mFuJiangCellItemDic)
            {
                // Every slot receives the same master id, and each slot chooses its own state.
                item.Value.Init(item.Key, _mFromInfo.BaseInfo.Id);
            }
        }

        private void OnSGetOnServantEvent(SGetOnServant msg)
        {
            if (!msg.IsSuccess)
            {
                GameDebug.LogError("--->FuJiangPanel.OnSGetOnServantEvent.GetOnServant ERROR!");
            }

            // The refresh reads the exchange context, so it must run before
            // ReleaseExchangeServantContext.
            ShowAfterUpdateFuJiang();
            Singleton<HeroMgr>.Instance.ReleaseExchangeServantContext();
        }

        private void OnSReplaceServantEvent(SReplaceServant msg)
        {
            var ctx = Singleton<HeroMgr>.Instance.ExchangeServantContextObj;

            // The reply is compared with the stored context on type, new servant id and master id.
            // A mismatch is only logged, and the slot is still refreshed.
            if (msg.ServantType != ctx.ServantType ||
                msg.NewServantId != ctx.ServantHeroId ||
                msg.MasterId != ctx.MasterHeroId)
            {
                GameDebug.LogError("--->FuJiangPanel.OnSGetOnServantEvent.ReplaceServant ERROR!");
            }

            ShowAfterUpdateFuJiang();
            Singleton<HeroMgr>.Instance.ReleaseExchangeServantContext();
        }

        private void OnSGetOffServantEvent(SGetOffServant msg)
        {
            if (!msg.IsSuccess)
            {
                GameDebug.LogError("--->FuJiangPanel.OnSGetOnServantEvent.GetOffServant ERROR!");
            }

            ShowAfterUpdateFuJiang();
            Singleton<HeroMgr>.Instance.ReleaseExchangeServantContext();
        }

        /// <summary>
        /// 根据替换或装备副将的上下文信息显示指定列信息
        /// </summary>
        public void ShowAfterUpdateFuJiang()
        {
            var ctx = Singleton<HeroMgr>.Instance.ExchangeServantContextObj;
            // The slot is picked from the context, not from the message. This relies on a context
            // having been set before the server reply.
            _mFuJiangCellItemDic[ctx.ServantType].Init(ctx.ServantType, ctx.MasterHeroId);
        }

        private void SetLeftRightBtnBk()
        {
            // HeroNum is treated as a 1-based position. For example, with 10 heroes and HeroNum 10
            // the right arrow hides and the left arrow shows.
            if (_mFromInfo.FromWhich == FromWhichPanel.WuJiangPanel)
            {
                int maxHeroCount = Singleton<HeroMgr>.Instance.GetAllList().Count;
                _mRightOneBtn.SetActive((_mFromInfo.HeroNum < maxHeroCount));
                _mLeftOneBtn.SetActive((_mFromInfo.HeroNum > 1)); 
            }

            if (_mFromInfo.FromWhich == FromWhichPanel.ShangZhenPanel)
            {
                // From the formation panel, the upper bound is the last placement position id
                // rather than the hero count. For any other source both arrows keep their current
                // state.
                int maxHeroCount = Singleton<FormationMgr>.Instance.GetLastPlacePosId();
                _mRightOneBtn.SetActive((_mFromInfo.HeroNum < maxHeroCount));
                _mLeftOneBtn.SetActive((_mFromInfo.HeroNum > 1)); 
            }
        }

        private void OnClick_LeftOneBtn()
        {

        }

        private void OnClick_RightOneBtn()
        {

        }

        private void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            // Mirrors AddDelegate, so the singleton keeps no handlers of a destroyed panel.
            Singleton<HeroMgr>.Instance.OnSGetOnServantEvent -= OnSGetOnServantEvent;
            Singleton<HeroMgr>.Instance.OnSReplaceServantEvent -= OnSReplaceServantEvent;
            Singleton<HeroMgr>.Instance.OnSGetOffServantEvent -= OnSGetOffServantEvent;
        }
    }
}
