using System;
using UnityEngine;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Biography;
using System.Collections.Generic;
using Skill;
using Assets.Scripts.Audio;
using Assets.Scripts.Equipment;
using GameServer.Proto.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
namespace Assets.Scripts.Card
{
    public class HerosPanel : View
    {
        public class InParam
        {
            public FromWhichPanel fromWhich;
        }
        GameObject _mClose;
        GameObject _mHeroObj;
        GameObject _mToShowHerosObj;
        GameObject _mHeroScrollView;
        Dictionary<HeroMgr.EnumHeroType, ToShowHerosCell> _mToShowHerosCells;
        List<long> _mFormationHeros;
        List<long> _mNotFormationHeros;
        List<int> _mCanSummonedHeros;
        List<int> _mCollectingHeros;
        UITitlePanel mTitlePanel;
        protected override void Awake()
        {
            base.Awake();
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }
        protected override void Start()
        {
            base.Start();
        }
        private void FindObjs()
        {
            _mClose = PublicFunExt.FindChildGameObject(transform, "UITitlePanel/QB/Up/btn_Return");
            _mHeroScrollView = PublicFunExt.FindChildGameObject(transform, "ScrollBg/HerosScrollView");
            _mHeroObj = PublicFunExt.FindChildGameObject(transform, "ScrollBg/HerosScrollView/Hero");
            _mToShowHerosObj = PublicFunExt.FindChildGameObject(transform, "ScrollBg/HerosScrollView/ToShowHeros");

            AddComponentIfNotExist<HeroCell>(_mHeroObj);
            AddComponentIfNotExist<ToShowHerosCell>(_mToShowHerosObj);
            _mToShowHerosCells = new Dictionary<HeroMgr.EnumHeroType, ToShowHerosCell>();
            for (int i = 0; i <= (int)HeroMgr.EnumHeroType.ShouJi; i++)
            {
                GameObject toShowHerosObj = Instantiate(_mToShowHerosObj) as GameObject;
                if (toShowHerosObj != null)
                {
                    _mToShowHerosCells.Add((HeroMgr.EnumHeroType)i, toShowHerosObj.GetComponent<ToShowHerosCell>());
                }
            }

        }
        private void AddDelegate()
        {
            UIEventListener.Get(_mClose).onClick = OnClick_Close;
            Singleton<BackpackMgr>.Instance.OnGoodSyntheticEvens += OnZhaoHuanYingXiong;
        }
        private void RemoveDelegate()
        {
            UIEventListener.Get(_mClose).onClick = null;
            Singleton<BackpackMgr>.Instance.OnGoodSyntheticEvens -= OnZhaoHuanYingXiong;
        }
        void OnZhaoHuanYingXiong(object msg)
        {
            SGoodSynthetic sGoodMake = (SGoodSynthetic)msg;            
            if (sGoodMake.GoodID != 0)
            {
                onShow();
            }
        }
        private void OnClick_Close(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            GameObject hero3DCam = GameObject.FindGameObjectWithTag("Hero3DCam");
            if (hero3DCam != null)
            {
                DestroyImmediate(hero3DCam);
            }
            ViewManager.Ins.ShowView<MainUIPanel>();
            ViewManager.Ins.Destroy<HerosPanel>();
        }
        void PrepareData()
        {
            GetCanSummonedHeros();
            GetFormationHeros();
            GetNotFormationHeros();
            GetCollectingHeros();
        }
        void GetFormationHeros()
        {
            if (_mFormationHeros == null)
            {
                _mFormationHeros = new List<long>();
            }
            _mFormationHeros.Clear();
            _mFormationHeros = Singleton<HeroMgr>.Instance.GetFormationHeroIds();
        }
        void GetNotFormationHeros()
        {
            if (_mNotFormationHeros == null)
            {
                _mNotFormationHeros = new List<long>();
            }
            _mNotFormationHeros.Clear();
            _mNotFormationHeros = Singleton<HeroMgr>.Instance.GetNotFormationHeros();
        }
        void GetCanSummonedHeros()
        {
            if (_mCanSummonedHeros == null)
            {
                _mCanSummonedHeros = new List<int>();

            }
            _mCanSummonedHeros.Clear();
            _mCanSummonedHeros = Singleton<HeroMgr>.Instance.GetCanSummonedHeros();
        }
        void GetCollectingHeros()
        {
            if (_mCollectingHeros == null)
            {
                _mCollectingHeros = new List<int>();
            }
            _mCollectingHeros.Clear();
            _mCollectingHeros = Singleton<HeroMgr>.Instance.GetCollectingHeros();
        }
        protected override void onShow(object param = null,Type childView=null)
        {
            var inParam = new InParam();
            if (param != null)
            {
                inParam = (InParam)param;
            }
            mTitlePanel.SetMenuVisible(inParam.fromWhich == FromWhichPanel.MainUIPanel);
            PrepareData();
            UpdateDisplay();
        }

        public void Refresh()
        {
            PrepareData();
            UpdateDisplay();
            _mHeroScrollView.GetComponent<UIScrollView>().ResetPosition();
        }

        protected override void onDestroy()
        {
            ReleaseData();
            RemoveDelegate();
        }

        protected override void onInit()
        {

        }

        void UpdateDisplay()
        {  
            for (int i = 0; i <= (int)HeroMgr.EnumHeroType.ShouJi; i++)
            {                
                ToShowHerosContext context = new ToShowHerosContext();
                context.HeroType = (HeroMgr.EnumHeroType)i;
                context.HeroPrefab = _mHeroObj;
                switch (context.HeroType)
                {
                    case HeroMgr.EnumHeroType.KeZhaoHuan:
                        context.HeroIds = new List<long>();
                        context.HeroCfgIds = _mCanSummonedHeros;
                        break;
                    case HeroMgr.EnumHeroType.ShangZhen:
                        context.HeroIds = _mFormationHeros;
                        context.HeroCfgIds = new List<int>();
                        break;
                    case HeroMgr.EnumHeroType.DaiJi:
                        context.HeroIds = _mNotFormationHeros;
                        context.HeroCfgIds = new List<int>();
                        break;
                    case HeroMgr.EnumHeroType.ShouJi:
                        context.HeroIds = new List<long>();
                        context.HeroCfgIds = _mCollectingHeros;
                        break;
                    default:
                        break;
                }
                _mToShowHerosCells[context.HeroType].FillHeros(context);
            }
            RePositionScrollView();
        }
        void RePositionScrollView()
        {
            float offX = 0;
            float offY = 0;
            for (int i = 0; i <= (int)HeroMgr.EnumHeroType.ShouJi; i++)
            {
                ToShowHerosCell curToShowHerosCell = _mToShowHerosCells[(HeroMgr.EnumHeroType)i];
                curToShowHerosCell.transform.parent = _mHeroScrollView.transform;
                if(offX==0)
                {
                    offX-= curToShowHerosCell.GetGridItemSize().x;
                }
                curToShowHerosCell.transform.localPosition = Vector3.zero+new Vector3(offX,offY,0);
                curToShowHerosCell.transform.localScale = Vector3.one;
                curToShowHerosCell.gameObject.layer = _mHeroScrollView.layer;
                offY -=  curToShowHerosCell.GetGridRow()*curToShowHerosCell.GetGridItemSize().y+curToShowHerosCell.GetShowTitleSize().y+40;                
            }
            _mHeroScrollView.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
        }
        private void ReleaseData()
        {
            _mToShowHerosCells.Clear();
            _mToShowHerosCells = null;
            _mCanSummonedHeros.Clear();
            _mCanSummonedHeros = null;
            _mFormationHeros.Clear();
            _mFormationHeros = null;
            _mNotFormationHeros.Clear();
            _mNotFormationHeros = null;
            _mCollectingHeros.Clear();
            _mCollectingHeros = null;
        }
    }
}
