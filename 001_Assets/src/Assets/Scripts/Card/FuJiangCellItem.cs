/*
 * Renders one servant slot of a master hero and picks which of its child groups to show:
 * OnlyShangZhen, NotOpen, CanOpen or Show. Init looks the master up in HeroMgr. If the master is
 * not in HeroStatusSendTavern status, the slot shows the OnlyShangZhen hint. Otherwise OpenFuJiang
 * decides between the locked-by-level view and the open view. The open view then shows either the
 * assigned servant's card, name, base value and tie row, or the CanOpen label with a looping
 * effect. Awake must run before Init, because FindObjs caches every child the other methods touch.
 * Clicks on DiKuang open the exchange panel, and clicks on ShengJi open the strengthen panel.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol.Servant;
using UnityEngine;
using System.Linq;
using Assets.Scripts.UI;
using View = Assets.Scripts.UI.View;


namespace Assets.Scripts.Card
{
    /// <summary>
    /// 副将面板中的单个副将格子
    /// </summary>
    public class FuJiangCellItem : MonoBehaviour
    {
        #region Variables

        private EnumServantType _mServantType;
        private long _mMasterHeroId;
        private long _mServantHeroId;
        private GameObject _mTeXiaoPrefab;
        private Transform _mBaseTrans;
        private GameObject _mDiKuang;
        private GameObject _mCanOpen;
        private GameObject _mOnlyShangZhen;
        private GameObject _mNotOpen;               //尚未开启
        //--已开启-----
        private GameObject _mShow;
        private GameObject _mShengJi;
        private GameObject _mHeroName;
        private GameObject _mBaseValue;
        private GameObject _mJiBan;
        private GameObject _mJiBanName;
        private GameObject _mJiBanValue;
        private GameObject _mCard;
        #endregion

        private void Awake()
        {
            _mBaseTrans = transform;
            // Zero means no servant is assigned. Only ShowFuJiang overwrites this, so a slot that
            // never reaches the open state keeps 0.
            _mServantHeroId = 0;
            FindObjs();
        }

        private void Start()
        {
        }

        private void FindObjs()
        {
            // These paths must match the prefab hierarchy; a missing child makes Find return null,
            // and reading .gameObject then throws.
            _mDiKuang = _mBaseTrans.Find("DiKuang").gameObject;
            _mCanOpen = _mBaseTrans.Find("CanOpen").gameObject;
            _mOnlyShangZhen = _mBaseTrans.Find("OnlyShangZhen").gameObject;
            _mNotOpen = _mBaseTrans.Find("NotOpen").gameObject;
            _mShow = _mBaseTrans.Find("Show").gameObject;
            _mShengJi = _mBaseTrans.Find("Show/ShengJi").gameObject;
            _mHeroName = _mBaseTrans.Find("Show/HeroName").gameObject;
            _mBaseValue = _mBaseTrans.Find("Show/BaseValue").gameObject;
            _mJiBan = _mBaseTrans.Find("Show/JiBan").gameObject;
            _mJiBanName = _mBaseTrans.Find("Show/JiBan/Name").gameObject;
            _mJiBanValue = _mBaseTrans.Find("Show/JiBan/Value").gameObject;
            _mCard = _mBaseTrans.Find("Show/Card").gameObject;

            //挂载用于显示将领头像和星级的脚本
            View.AddComponentIfNotExist<ShowHeroHeadJiBan>(_mCard);
            // Loaded once here; StartLoopTeXiao instantiates a copy of it every time it runs.
            _mTeXiaoPrefab = Resources.Load("UI/UILoopTeXiao") as GameObject;

        }

        /// <summary>
        /// 负责注销委托
        /// </summary>
        private void Destroy()
        {
            // Clears the click handlers that Init assigns.
            UIEventListener.Get(_mDiKuang).onClick = null;
            UIEventListener.Get(_mShengJi).onClick = null;
        }

        /// <summary>
        /// 负责对当前副将的状态进行初始化
        /// 将卡片的Id保存起来，避免频繁调用
        /// </summary>
        public void Init(EnumServantType servantType, long masterHeroId)
        {
            // Stored before branching because ShowFuJiang, ShowFuJiangNotOpen, ShowJiBan and both
            // click handlers read these fields instead of taking parameters.
            _mServantType = servantType;
            _mMasterHeroId = masterHeroId;
            var heroInfo = Singleton<HeroMgr>.Instance.GetHero(masterHeroId);

            // Only a master in HeroStatusSendTavern status gets a usable slot. Any other status
            // hides every state group except OnlyShangZhen and sets DiKuang to the SuoDing sprite.
            if (EnumHeroStatus.HeroStatusSendTavern == heroInfo.Status)
            {
                _mOnlyShangZhen.SetActive(false);

                // OpenFuJiang decides per servant type whether this slot is unlocked for the
                // master.
                if (Singleton<HeroMgr>.Instance.OpenFuJiang(_mMasterHeroId, _mServantType))
                {
                    ShowFuJiang();
                }
                else
                {
                    ShowFuJiangNotOpen();
                }
            }
            else
            {
                _mOnlyShangZhen.SetActive(true);
                View.SetUISpriteName(_mDiKuang, "SuoDing");
                _mCanOpen.SetActive(false);
                _mNotOpen.SetActive(false);
                _mShow.SetActive(false);
            }

            // The handlers are assigned with = rather than +=, so calling Init again replaces them
            // and does not stack them.
            UIEventListener.Get(_mDiKuang).onClick = OnClickItem;
            UIEventListener.Get(_mShengJi).onClick = OnClickUpLevel;
        }

        private void ShowFuJiangNotOpen()
        {
            // Row 1 of ServantCommonCfg holds OpenLvs indexed by servant type. For example, if
            // OpenLvs[type] is 30, the NotOpen label reads "30".
            int showOpenLv = cfg.CfgGenericity<ServantCommonCfg>.Get(1).OpenLvs[_mServantType];

            _mShow.SetActive(false);
            _mCanOpen.SetActive(false);
            _mNotOpen.SetActive(true);
            View.SetLabelText(_mNotOpen, showOpenLv.ToString());
            View.SetUISpriteName(_mDiKuang, "SuoDing");
        }

        private void ShowFuJiang()
        {
            var servantHeroInfo = Singleton<HeroMgr>.Instance.GetServant(_mMasterHeroId, _mServantType);
            // GetServant may return null, which collapses to the 0 "no servant" marker used
            // throughout.
            _mServantHeroId = servantHeroInfo != null ? servantHeroInfo.Id : 0;

            if (_mServantHeroId != 0)       //有副将
            {
                _mShow.SetActive(true);
                _mNotOpen.SetActive(false);
                _mCanOpen.SetActive(false);

                // Fills in the card, name, base value and tie row for the assigned servant.
                ShowFuJiangDetial();
            }
            else
            {
                _mShow.SetActive(false);
                _mNotOpen.SetActive(false);
                _mCanOpen.SetActive(true);
                // CanOpen must carry a UILabel. StartLoopTeXiao parents a new effect instance
                // under it.
                StartLoopTeXiao(_mCanOpen.GetComponent<UILabel>());
                // Sets the empty-but-open sprite on DiKuang.
                View.SetUISpriteName(_mDiKuang, "WuJiang0");
            }
        }

        private void ShowFuJiangDetial()
        {
            // The full HeroInfo is fetched again by id, because the card and name need its Cfg and
            // Name.
            var servantHeroInfoInfo = Singleton<HeroMgr>.Instance.GetHero(_mServantHeroId);
            ShowCard(servantHeroInfoInfo);
            View.SetLabelText(_mHeroName, servantHeroInfoInfo.Name);

            // The base value is rounded up and shown with a plus sign, so 12.1 becomes "+13".
            int baseValue = Mathf.CeilToInt(Singleton<HeroMgr>.Instance.CountServantBaseValue(_mServantHeroId, _mServantType));
            string baseStr = "+" + baseValue;
            View.SetLabelText(_mBaseValue, baseStr);
        }


        private void ShowJiBan(bool isJiBan)
        {
            // The isJiBan flag comes from HeroMgr.IsJiBan in ShowCard. When it is set, the code
            // expects exactly one matching tie config.
            if (isJiBan)
            {
                var masterHeroInfo = Singleton<HeroMgr>.Instance.GetHero(_mMasterHeroId);
                var servantHeroInfoInfo = Singleton<HeroMgr>.Instance.GetHero(_mServantHeroId);
                int masterGroupId = masterHeroInfo.Cfg.GroupId;
                int servantHeroGroupId = servantHeroInfoInfo.Cfg.GroupId;
                // Keeps only the ServantTieCfg rows whose MasterGroupId and ServantGroupId equal
                // the two heroes' config GroupIds.
                var tieCfgList = cfg.CfgGenericity<ServantTieCfg>.GetAllList().FindAll(t => t.MasterGroupId == @masterGroupId)
                    .FindAll(s => s.ServantGroupId == @servantHeroGroupId).ToList();

                // Duplicate matches hide the tie row and log an error instead of picking one of
                // them.
                if (tieCfgList.Count > 1)
                {
                    _mJiBan.gameObject.SetActive(false);
                    Debug.LogError("错误:主副将羁绊关系存在重复配置项");
                    return;
                }

                // No match, even though IsJiBan reported a tie, also hides the row and logs.
                if (tieCfgList.Count <= 0)
                {
                    _mJiBan.gameObject.SetActive(false);
                    Debug.LogError("错误:主副将不存在羁绊关系");
                    return;
                }

                View.SetLabelText(_mJiBanName, tieCfgList[0].Name);
                // The extra value is rounded up like the base value, but it is shown without a
                // plus sign.
                int value = Mathf.CeilToInt(Singleton<HeroMgr>.Instance.CountServantExtraValue(_mMasterHeroId, _mServantHeroId, _mServantType));
                View.SetLabelText(_mJiBanValue, value.ToString());

                _mJiBan.gameObject.SetActive(true);
            }
            else
            {
                _mJiBan.gameObject.SetActive(false);
            }
        }

        private void ShowCard(HeroInfo servantHeroInfoInfo)
        {
            int quality = servantHeroInfoInfo.Cfg.Quality;
            // The head sprite comes from HeroModelCfg, looked up by the servant's ModelId.
            string headSprite = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(servantHeroInfoInfo.Cfg.ModelId).headSprite;
            int starLv = servantHeroInfoInfo.Cfg.StarLevel;
            bool isJiBan = Singleton<HeroMgr>.Instance.IsJiBan(_mMasterHeroId, _mServantHeroId);
            // ShowHeroHeadJiBan was added to _mCard in FindObjs, so this GetComponent finds it.
            // The same isJiBan flag then drives the tie row.
            _mCard.GetComponent<ShowHeroHeadJiBan>().Init(quality, headSprite, starLv, isJiBan);
            ShowJiBan(isJiBan);
        }

        private void OnClickItem(GameObject go)
        {
            var heroInfo = Singleton<HeroMgr>.Instance.GetHero(_mMasterHeroId);

            // Repeats the status check from Init, so a click on a slot in the OnlyShangZhen state
            // only shows a tip.
            if (EnumHeroStatus.HeroStatusSendTavern != heroInfo.Status)
            {
                string str2 = Utils.GetString(11914);
                Common.ShowSmallTips(str2);
                return;
            }

            if (!Singleton<HeroMgr>.Instance.OpenFuJiang(_mMasterHeroId, _mServantType))
            {
                int showOpenLv = cfg.CfgGenericity<ServantCommonCfg>.Get(1).OpenLvs[_mServantType];
                // The tip puts the unlock level from the same OpenLvs entry between two localized
                // strings.
                string str1 = Utils.GetString(11912) + showOpenLv + Utils.GetString(11913);
                Common.ShowSmallTips(str1);
                return;
            }

            HeroExchangeInfo2 info = new HeroExchangeInfo2();

            info.FromPanel = FromWhichPanel.FuJiangPanel;
            info.ServantType = _mServantType;
            info.ZhuJiangId = _mMasterHeroId;
            // FuJiangId is 0 when the slot is empty, so the exchange panel receives both filled
            // and empty slots.
            info.FuJiangId = _mServantHeroId;

            ViewManager.Ins.ShowView<HeroExchangePanel2>(30, info);
        }

        private void OnClickUpLevel(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            // The servant type's integer value is passed as HeroNum.
            int heroNum = (int)_mServantType;
            HeroQiangHuaInfo fromInfo = new HeroQiangHuaInfo();
            fromInfo.FromWhich = FromWhichPanel.FuJiangPanel;
            fromInfo.BaseInfo = Singleton<HeroMgr>.Instance.GetHero(_mServantHeroId);
            fromInfo.WhichTab = 1;
            fromInfo.HeroNum = heroNum;
            fromInfo.ZhuInfo = Singleton<HeroMgr>.Instance.GetHero(_mMasterHeroId);

            // Opens the strengthen panel first and then hides HeroQiangHuaPanel.
            ViewManager.Ins.ShowView<FuJiangQiangHuaPanel>(-1, fromInfo);
            ViewManager.Ins.HideView<HeroQiangHuaPanel>();

        }


        /// <summary>
        /// 开启透明按钮的循环播放特效
        /// </summary>
        /// <param name="target"></param>
        private void StartLoopTeXiao(UIWidget target)
        {
            // Each call creates a new instance; a failed Instantiate only logs.
            var teXiao = Instantiate(_mTeXiaoPrefab) as GameObject;

            if (teXiao != null)
            {
                teXiao.transform.parent = target.transform;
                teXiao.transform.localEulerAngles = Vector3.zero;
                // Rotation and scale are reset and a fixed local offset is applied relative to the
                // target label.
                teXiao.transform.localPosition = new Vector3(-46.2f, 4.8f, 0);
                teXiao.transform.localScale = Vector3.one;

            }
            else
            {
                GameDebug.LogError("--->FuJiangPanel.AddLoopTeXiao.Instantiate Fail!");
            }
        }


        /// <summary>
        /// 关闭透明按钮的循环播放特效
        /// </summary>
        public void StopLoopTeXiao(Transform target)
        {
            // Removes only the first child of the target. It is deactivated before
            // DestroyImmediate so it disappears at once.
            if (target.childCount > 0)
            {
                target.GetChild(0).gameObject.SetActive(false);
                DestroyImmediate(target.GetChild(0).gameObject);
            }
        }
    }
}
