/*
 * Drives one lineup slot's hero head icon. Awake caches the child objects by name, and Init must
 * come after that because it reads those cached fields. Init stores the slot index and hero id and
 * picks one of three looks: a greyed, unclickable slot past the formation maximum; an empty slot
 * showing a lock, a plus or an empty marker; or a filled slot with frame, head, stars, level and
 * red flag. Clicking a slot that is not greyed opens the hero attribute side of ShangZhenPanel and
 * closes EquipInfoPanel. It then selects the hero, warns that the slot is locked, or opens
 * HeroExchangePanel2 for that slot.
 */
using Assets.Scripts.BuZhen;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 上阵武将头像item
    /// </summary>
    public class HeroHeadItem : MonoBehaviour
    {
        private const int EquipTypesCount = 6;
        private Transform _mBaseTrans;
        private GameObject _mWuJiangKuang;                      // 武将框
        private GameObject _mWuJiangHead;                       // 武将头像
        private GameObject _mWuJiangXingXing;                   // 武将星星
        private GameObject _mRedFlag;                           // 小红旗
        private GameObject _mWuJiangLevel;                      // 武将等级
        private GameObject _mGoLock;                            // 锁
        private GameObject _mGoAdd;                             // 加号
        private GameObject _mGoShadow;                          // 阴影
        private GameObject _mGoEmpty;                           // 空的
        /// <summary>
        /// Compared with "&gt;" against hero counts, so slot n counts as open when n is at most the
        /// limit, which treats the index as 1-based.
        /// </summary>
        private int _mPosIndex = 0;                             // 上阵位置
        private long _mHeroId = 0;                            // 武将id
        private HeroInfo _mHeroInfo;



        #region api
        /// <summary>
        /// 获取武将id
        /// </summary>
        /// <returns></returns>
        public long GetHeroId()
        {
            return _mHeroId;
        }

        /// <summary>
        /// 获取上阵位置index
        /// </summary>
        /// <returns></returns>
        public int GetHeroPosIndex()
        {
            return _mPosIndex;
        }

        #endregion

        #region LifeCycle
        private void Awake()
        {
            // Cached once so FindObjs and Init can reach the children without calling transform
            // again.
            _mBaseTrans = transform;
            FindObjs();
        }

        private void Start()
        {   
            
        }

        #endregion

        #region private func
        /// <summary>
        /// 查找对象
        /// </summary>
        private void FindObjs()
        {
            // The frame is the item root itself, so its UISprite and BoxCollider must sit on this
            // GameObject.
            _mWuJiangKuang = _mBaseTrans.gameObject;
            // Each named child must exist, since a null from Find makes the .gameObject access
            // throw.
            _mWuJiangHead = _mBaseTrans.Find("WuJiangHead").gameObject;
            _mWuJiangXingXing = _mBaseTrans.Find("StarLevel").gameObject;
            _mRedFlag = _mBaseTrans.Find("RedFlag").gameObject;
            _mWuJiangLevel = _mBaseTrans.Find("Level").gameObject;
            _mGoLock = _mBaseTrans.Find("Lock").gameObject;
            _mGoAdd = _mBaseTrans.Find("Add").gameObject;
            _mGoShadow = _mBaseTrans.Find("Shadow").gameObject;
            _mGoEmpty = _mBaseTrans.Find("Empty").gameObject;
        }

        private void Destroy()
        {
            UIEventListener.Get(gameObject).onClick = null;
        }


        /// <summary>
        /// 初始化，HeroId=0代表普通加号，其它代表阵位     
        /// </summary>
        /// <param name="posIndex"></param>
        /// <param name="heroId"></param>
        public void Init(int posIndex, long heroId)
        {
            _mPosIndex = posIndex;
            _mHeroId = heroId;            
            //锁定的阵位
            if (posIndex > FormationMgr.Instance.MaxHeroNum)
            {
                // A slot past MaxHeroNum gets the off frame and loses its collider, and no click
                // handler is registered in this branch.
                _mWuJiangKuang.GetComponent<UISprite>().spriteName = "heroIconOff";
                _mWuJiangKuang.GetComponent<BoxCollider>().enabled = false;
                _mWuJiangHead.GetComponent<UISprite>().spriteName = string.Empty;
                _mWuJiangXingXing.SetActive(false);
                _mRedFlag.SetActive(false);
                _mWuJiangLevel.SetActive(false);                
            }
            else
            {
                // Lock and Add are hidden first so that only one of lock, plus or empty is turned
                // on below.
                _mGoLock.SetActive(false);
                _mGoAdd.SetActive(false);
                //阵位上没有武将               
                _mHeroInfo = HeroMgr.Instance.GetHero(_mHeroId);
                if (_mHeroInfo == null)
                {
                    //可以加入武将
                    int count = HeroMgr.Instance.GetGottenHeros().Count;                   
                    //根据玩家等级显示解锁武将格数
                    int mLockCount = CfgGenericity<RoleUpLevelCfg>.Get(RoleMgr.Instance.Level).BattleHeroCount;                    
                    // Example: if the role level's BattleHeroCount is 3, slot 4 shows the lock.
                    // Slot 2 shows the plus when the player owns 5 heroes and only 3 troops are
                    // placed, and shows the empty marker when every owned hero is already placed.
                    if (_mPosIndex > mLockCount)
                    {
                        _mGoLock.SetActive(true);                        
                    }
                    else if (HeroMgr.Instance.GetGottenHeros().Count > FormationMgr.Instance.Formation.Troops.Count)
                    {
                        _mGoAdd.SetActive(true);                        
                    }
                    else
                    {
                        _mGoEmpty.SetActive(true);                        
                    }
                    // The hero-only parts are hidden so that nothing left over from a filled state
                    // shows on an empty slot.
                    _mWuJiangXingXing.SetActive(false);
                    _mRedFlag.SetActive(false);
                    _mWuJiangLevel.SetActive(false);
                    _mGoShadow.SetActive(false);
                    _mWuJiangHead.SetActive(false);                    
                }
                else
                {
                    //武将基础信息
                    CardCfg baseCfg = _mHeroInfo.Cfg;
                    //将框
                    int quality = baseCfg.Quality;                                       
                    //武将头像
                    string headSpriteName = CfgGenericity<HeroModelCfg>.Get(baseCfg.ModelId).headSprite;                  
                    //武将星级
                    int rank = baseCfg.StarLevel;                   
                    _mWuJiangXingXing.SetActive(true);
                    _mWuJiangLevel.SetActive(true);
                    //武将框
                    string whichKuang = "WuJiang" + quality;
                    _mWuJiangKuang.GetComponent<UISprite>().spriteName = whichKuang;
                    View.SetUISpriteName(_mWuJiangHead, "Head", headSpriteName, false, false);
                    //星星   
                    StarSet mWuJiangStarLevel = _mWuJiangXingXing.GetComponent<StarSet>();                    
                    mWuJiangStarLevel.SetNum(rank);                    
                    //等级
                    _mWuJiangLevel.GetComponent<UILabel>().text = _mHeroInfo.Level.ToString();
                    
                    _mGoLock.SetActive(false);
                    _mGoAdd.SetActive(false);
                    _mGoShadow.SetActive(true);
                    _mWuJiangHead.SetActive(true);
                    //小红旗
                    ShowRedFlag();                   
                }
                //注册点击事件
                UIEventListener.Get(gameObject).onClick = OnClickItem;
            }
        }

        /// <summary>
        /// Routes a click by whether the slot has a hero, using the state stored by the last Init.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            //显示武将属性
            ViewManager.GetInstance().GetView<ShangZhenPanel>().SetHeroRightPanelVisible(true);
            //隐藏装备界面
            if (ViewManager.Ins.GetView<EquipInfoPanel>() != null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
            //武将存在
            if (_mHeroInfo != null)
            {
                // A filled slot is passed to the panel as its current selection, with its slot
                // index and hero id.
                ViewManager.GetInstance().GetView<ShangZhenPanel>().ChangeSelectHero(_mPosIndex, _mHeroId, true);
            }
            else
            {
                int level = RoleMgr.Instance.Level;
                RoleUpLevelCfg cfg = CfgGenericity<RoleUpLevelCfg>.Get(level);
                // A missing level row is logged, and the click then does nothing more.
                if (null == cfg)
                {
                    GameDebug.LogError("--->HeroHeadItem.OnClickItem ERROR! RoleLevel: " + level);
                    return;
                }

               
                //列表下标从1开始
                if (_mPosIndex > cfg.BattleHeroCount)
                {
                    // The warning level comes from the slot: slot 4 reads level 4, while every
                    // slot above 5, for example 6, reads level 7.
                    if (_mPosIndex <= 5)
                    {
                        AlertBox.Show(string.Format("指挥官{0}级时解锁该英雄格", _mPosIndex), 54, 54, 54);
                    }
                    else
                    {
                        AlertBox.Show(string.Format("指挥官{0}级时解锁该英雄格", 7), 54, 54, 54);
                    }                   
                    return;
                }

                // An open empty slot opens the exchange panel, which is told the source panel, the
                // target slot and the slot's stored hero id.
                HeroExchangeInfo2 mOpenHistroyCardExchangeInfo = new HeroExchangeInfo2();
                mOpenHistroyCardExchangeInfo.FromPanel = FromWhichPanel.ShangZhenPanel;
                mOpenHistroyCardExchangeInfo.CurHeroPosId = _mPosIndex;
                mOpenHistroyCardExchangeInfo.HeroId = _mHeroId;
                ViewManager.Ins.ShowView<HeroExchangePanel2>(ViewName.HeroexchangePanel, mOpenHistroyCardExchangeInfo);
            }
        }
        /// <summary>
        /// 显示武将小红旗
        /// </summary>
        private void ShowRedFlag()
        {
            // The red flag shows only when HeroMgr reports an available action for this hero.
            bool availableCondition = HeroMgr.Instance.IsOneHeroOptAvailable(_mHeroInfo);
            _mRedFlag.SetActive(availableCondition);
        }

        #endregion
    }
}
