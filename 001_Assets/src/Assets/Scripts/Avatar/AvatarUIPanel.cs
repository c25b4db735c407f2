/*
 * Builds the player profile panel and the rename dialog it opens. AvatarUIPanel fills its labels,
 * avatar icon, six lineup slots and two slider switches from AvatarMgr, RoleMgr, JiYiSuoMgr,
 * FormationMgr and config tables. It redraws everything through Init whenever AvatarMgr raises a
 * name or avatar change event. Dragging either slider past a threshold snaps it to an end and
 * sends the new setting to AvatarMgr. GaiMingKuang checks the typed name on the client, asks
 * AvatarMgr to check it, then shows a confirm step that compares the config cost with the player's
 * Yuanbao before it requests the change.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.JiYiSuo;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.Statistics;
using Assets.Scripts.Tips;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Avatar
{
    /// <summary>
    /// Start must run FindObj before AddDelegate, because AddDelegate reads _wuJiangList and the
    /// button fields that FindObj fills. Init can run again later from the change events.
    /// </summary>
    public class AvatarUIPanel : View  {
        private Transform _mCurTrans;
        private GameObject _ibtnGuanBi;

        private Transform _roleInfo;
        private UILabel _roleName;
        private UILabel _txtId;
        private UILabel _txtZhanDouLi;

        //友情度
        private UILabel _txtJiFen;

        private GameObject _touXiang;

        //更换头像按钮
        private GameObject _ibtnGengHuanTouXiang;

        //改名按钮
        private GameObject _ibtnGaiMing;

        private GameObject _banTouMing;
        private GameObject _zhenRongObj;

        //改名框
        private GameObject _gaiMingKuang;

        //更换头像框
        private GameObject _touXiangKuang;

        //显示战阵    
        private GameObject _showZhenRongObj;

        private UIScrollBar _leftScrollBar;
        private UIScrollBar _rightScrollBar;
        private string _mCollidername;

        /// <summary>
        /// Lineup slot objects found by FindWuJiang in child-name order 1 to 6. ShowZhenRong fills
        /// them from index 0, and AddDelegate and RemoveDelegate walk them to hook slot clicks.
        /// </summary>
        private List<GameObject> _wuJiangList = new List<GameObject>();

        #region 计艺所包含人数
        /// <summary>
        /// Label objects under RoleInfo that ShowRoleInfo writes the friendship value and the JiYi
        /// progress text into.
        /// </summary>
        GameObject _mFriendValueObj;
        GameObject _mTongYongObj;
        GameObject _mQiangBingObj;
        GameObject _mQiBingObj;
        GameObject _mGongBingObj;

        #endregion

        /// <summary>
        /// Registers the panel with ViewManager and turns CameraRotate off while the panel exists.
        /// onDestroy turns it back on.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);

            CameraRotate.SetActive(false);

            HideTeXiao(gameObject);
        }

        /// <summary>
        /// The order matters: lookups first, then handler wiring, then the first fill of the data.
        /// </summary>
        protected override void Start()
        {
            FindObj();
            AddDelegate();

            Init();
        }

        protected override void onInit()
        {
      
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);

            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
        }

        /// <summary>
        /// Undoes the CameraRotate change made in Awake so the scene camera control comes back when
        /// the panel is destroyed.
        /// </summary>
        protected override void onDestroy()
        {
            CameraRotate.SetActive(true);
        }

        /// <summary>
        /// Resolves every child by a fixed hierarchy path. A path that does not exist makes the
        /// following .gameObject or GetComponent access fail, so these names must match the prefab.
        /// </summary>
        private void FindObj()
        {
            _mCurTrans = transform;

            _ibtnGuanBi = _mCurTrans.FindChild("ibtn_GuanBi").gameObject;
            _roleInfo = _mCurTrans.FindChild("RoleInfo");
            _roleName = _roleInfo.FindChild("Name").GetComponent<UILabel>();
            _txtId = _roleInfo.FindChild("txt_ID").GetComponent<UILabel>();
            _txtZhanDouLi = _roleInfo.FindChild("txt_ZhanDouLi").GetComponent<UILabel>();
            _txtJiFen = _roleInfo.FindChild("txt_JiFen").GetComponent<UILabel>();
            _touXiang = _roleInfo.FindChild("TouXiang").gameObject;

            _ibtnGengHuanTouXiang = _mCurTrans.FindChild("ibtn_GengHuanTouXiang").gameObject;
            _ibtnGaiMing = _mCurTrans.FindChild("ibtn_GaiMing").gameObject;

            _banTouMing = _mCurTrans.FindChild("bg_spr/BanTouMing").gameObject;

            _gaiMingKuang = _mCurTrans.FindChild("GaiMingKuang").gameObject;
            // The dialog components are added at runtime, so each one's own FindObj only runs when
            // its Init is called from the button handlers below.
            _gaiMingKuang.AddComponent<GaiMingKuang>();

            _touXiangKuang = _mCurTrans.FindChild("TouXiangKuang").gameObject;
            _touXiangKuang.AddComponent<TouXiangKuang>();

            _showZhenRongObj = _mCurTrans.FindChild("ZhenRong").gameObject;
            _leftScrollBar = _showZhenRongObj.transform.FindChild("ZuoHuaDongDi").GetComponent<UIScrollBar>();
            _rightScrollBar = _showZhenRongObj.transform.FindChild("YouHuaDongDi").GetComponent<UIScrollBar>();
            // FindWuJiang uses _mCurTrans, so it has to run after _mCurTrans is assigned at the
            // top of this method.
            FindWuJiang();

            _mFriendValueObj = _mCurTrans.Find("RoleInfo/txt_YouQingZhi").gameObject;
            _mTongYongObj = _mCurTrans.Find("RoleInfo/txt_TongYong").gameObject;
            _mQiangBingObj = _mCurTrans.Find("RoleInfo/txt_Qiang").gameObject;
            _mQiBingObj = _mCurTrans.Find("RoleInfo/txt_Qi").gameObject;
            _mGongBingObj = _mCurTrans.Find("RoleInfo/txt_Gong").gameObject;


        }

        /// <summary>
        /// Collects exactly six slot objects named HeadFrame followed by 1 to 6 under
        /// ZhenRong/ZhenRongList. A missing child stops the loop with an exception.
        /// </summary>
        private void FindWuJiang()
        {
            _zhenRongObj = _mCurTrans.FindChild("ZhenRong/ZhenRongList").gameObject;
            for (int i = 0; i < 6; i++)
            {
                _wuJiangList.Add(_zhenRongObj.transform.FindChild(HeadFrame + (i + 1)).gameObject);
            }
        }

        /// <summary>
        /// Refreshes every visible part of the panel from the managers. It runs once from Start and
        /// again after each name or avatar change event.
        /// </summary>
        public void Init()
        {
            ShowRoleInfo();
            ShowRoleHead();
            ShowZhenRong();
            ScrollBarValue();
        }

        /// <summary>
        /// Fills the name, ID, power, points and friendship labels straight from the managers. It
        /// then turns the sum of the current JiYi levels into a percentage of the summed configured
        /// maximums.
        /// </summary>
        private void ShowRoleInfo()
        {
            var zhanliNumber = _mCurTrans.Find("NeiRongBiaoTiTiao1/ShowImageShuZi").gameObject;
            var jiAo = _mCurTrans.Find("NeiRongBiaoTiTiao1/ShowImageDengJi").gameObject;
            Common.ShowZhanLiLevel(jiAo, "XinXiTiaoAltas", zhanliNumber, "XinXiTiaoAltas", false, 0);

            _roleName.text = Singleton<AvatarMgr>.Instance.RoleName;
            _txtId.text = Singleton<AvatarMgr>.Instance.RoleId.ToString();
            _txtZhanDouLi.text = Singleton<AvatarMgr>.Instance.RoleZhanLi.ToString();
            _txtJiFen.text = Singleton<AvatarMgr>.Instance.RoleJiFen.ToString();

            SetLabelText(_mFriendValueObj, Singleton<RoleMgr>.Instance.FriendShipVal.ToString());
            // The sum of all levels the player currently holds, compared against
            // TypeMaxLevelsCount below.
            int currCount = CountTypeLevel(Singleton<JiYiSuoMgr>.Instance.GetJiYiLevels());
            int maxCount = TypeMaxLevelsCount();
            // The float cast keeps the fraction. For example, currCount 8 and maxCount 80 give 8f
            // / 80 * 100 = 10, and "f2" formats it as "10.00%".
            string mTongYongResult = ((float)currCount / maxCount *100).ToString("f2") + "%";
            SetLabelText(_mTongYongObj, mTongYongResult);

            string qiang = mTongYongResult;
            SetLabelText(_mQiangBingObj, qiang);

            string qt = mTongYongResult;
            SetLabelText(_mQiBingObj, qt);

            string gong = mTongYongResult;
            SetLabelText(_mGongBingObj, gong);
        }

        /// <summary>
        /// Adds up every level in the list. An empty list gives 0, which shows as "0.00%" when
        /// maxCount is positive.
        /// </summary>
        private int CountTypeLevel(List<int> levelsList)
        {
            int tempCount = 0;
            for (int i = 0; i < levelsList.Count; i++)
            {
               tempCount += levelsList[i];
            }
            return tempCount;
        }

        /// <summary>
        /// Sums MaxLev of eight fixed JiYiCfg entries to get the denominator for the percentage. A
        /// missing key throws or misbehaves in whatever way CfgGenericity.Get handles it.
        /// </summary>
        private int TypeMaxLevelsCount()
        {
            int tempCount = 0;
            tempCount = cfg.CfgGenericity<cfg.JiYiCfg>.Get(10100).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10200).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10300).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10400).MaxLev +
                cfg.CfgGenericity<cfg.JiYiCfg>.Get(10500).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10600).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10700).MaxLev + cfg.CfgGenericity<cfg.JiYiCfg>.Get(10800).MaxLev;
            return tempCount;
        }

        private void ShowRoleHead()
        {
            //显示头像
            UISprite headSprite = _touXiang.GetComponent<UISprite>();
            // The sprite name comes from the AvatarCfg row keyed by the player's current AvatarId,
            // so after a change event Init shows the new icon.
            headSprite.spriteName = cfg.CfgGenericity<cfg.AvatarCfg>.Get(Singleton<AvatarMgr>.Instance.AvatarId).IconUrl;
        }

        /// <summary>
        /// Takes troops in position order 1 to 6 and packs the ones present into the leading slots.
        /// For example, troops at positions 2 and 5 go to slots 0 and 1, and slots past the troop
        /// count are left untouched.
        /// </summary>
        private void ShowZhenRong()
        {
            var formation = Singleton<FormationMgr>.Instance.GetFormation();
            var serverTroops = formation.Troops;//返回会话协议 -- 角色自身战阵信息        
            var trueTroops = new List<GameServer.Proto.Protocol.Troop>();//防止战军为空，将真实有对象添加入列表

            // PositionId values outside 1 to 6 are never picked up. If several troops share a
            // position, Find returns the first one.
            for (int i = 1; i < 7; i++)
            {
                var troop = serverTroops.Find(t => t.PositionId == i);

                if (troop != null)
                {
                    trueTroops.Add(troop);
                }
            }

            // trueTroops can hold at most six entries, one per position, so indexing _wuJiangList
            // here stays within its six slots.
            for (int i = 0; i < trueTroops.Count; i++)
            {
                var zhenRongInfo = _wuJiangList[i].GetComponent<ShowZhenRong>();
                zhenRongInfo.Init(trueTroops[i]);
            }
        }

        /// <summary>
        /// Sets the starting slider positions from the stored flags. It uses 0.99 and 0.01 rather
        /// than the 1 and 0 that Update writes after a drag.
        /// </summary>
        private void ScrollBarValue()
        {
            // The left slider mirrors ShowRoleFormation and the right slider mirrors
            // ShowRoleChallenge.
            if (Singleton<AvatarMgr>.Instance.ShowRoleFormation)
            {
                _leftScrollBar.value = 0.99f;
            }
            else
            {
                _leftScrollBar.value = 0.01f;
            }

            if (Singleton<AvatarMgr>.Instance.ShowRoleChallenge)
            {
                _rightScrollBar.value = 0.99f;
            }
            else
            {
                _rightScrollBar.value = 0.01f;
            }
        }

        /// <summary>
        /// Closing destroys this panel through ViewManager and brings MainUIPanel back. The
        /// backdrop click below does the same.
        /// </summary>
        private void OnCloseClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<AvatarUIPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
        }

        private void OnBanTouMingClick(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<AvatarUIPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
        }

        /// <summary>
        /// The clicked frame's parent holds the ShowZhenRong component. Its TroopInfo stays null
        /// for slots ShowZhenRong never filled, so empty slots open no tip.
        /// </summary>
        private void OnClick_HeroKuang(GameObject clickObj)
        {
            var troop = clickObj.transform.parent.GetComponent<ShowZhenRong>().TroopInfo;
            // The tip gets both the troop and the clicked transform, so WuJiangTips can position
            // itself against the slot.
            if (troop != null)
            {
                var info = new CardTipsInfo();
                info.TroopInfo = troop;
                info.ClickedTrans = clickObj.transform;
                ViewManager.Ins.ShowView<WuJiangTips>(param: info);
            }
        }

        /// <summary>
        /// Init on the dialog both looks up its children and shows it, so each click sets the
        /// dialog up again.
        /// </summary>
        private void OnHeadChangeClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            TouXiangKuang _touXiangKuang_1 = _touXiangKuang.GetComponent<TouXiangKuang>();
            _touXiangKuang_1.Init();
        }

        private void OnNameChangeClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            GaiMingKuang _gaiMingKuang_1 = _gaiMingKuang.GetComponent<GaiMingKuang>();
            _gaiMingKuang_1.Init();
        }

        /// <summary>
        /// Called when AvatarMgr raises the name change event. It records the rename in the
        /// statistics and then redraws the whole panel.
        /// </summary>
        private void OnChangeName(GameServer.Proto.Protocol.SChangeName mgr)
        {
            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().ModifyRoleName();
            Init();
        }

        private void OnChangeAvatar(GameServer.Proto.Protocol.SChangeAvatar mgr)
        {
            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().ModifyRoleHeadProfile(mgr.Id);
            Init();
        }

        /// <summary>
        /// Runs a manual two-phase drag check for the sliders. Mouse-down records the name of the
        /// collider under the pointer, and mouse-up snaps whichever slider that name belongs to.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Finds the UI camera by name on every press. The ray is cast from this camera and
                // not Camera.main.
                var cam = GameObject.Find("UI Root").transform.FindChild("Camera").GetComponent<Camera>();
                RaycastHit checkHit;
                var point = Input.mousePosition;
                // Only x and y of the mouse position matter for ScreenPointToRay. Setting z to 0
                // makes the ray start at the camera's near plane.
                point.z = 0;
                var mRay = cam.ScreenPointToRay(point);
                // A 200-unit limit means colliders farther than that are not hit. When nothing is
                // hit, _mCollidername keeps its previous value.
                var ryCast = Physics.Raycast(mRay, out checkHit, 200);
                if (ryCast)
                {
                    _mCollidername = checkHit.collider.name;
                }
            }
            // On release, 0.55 is the split point: a value of 0.55 or less snaps to 0 and turns
            // the setting off. For example, 0.60 snaps to 1 and calls ShowFormation(true).
            if (Input.GetMouseButtonUp(0))
            {
                if ("ZuoHuaDongTiao".Equals(_mCollidername))
                {
                    if (_leftScrollBar.value <= 0.55f)
                    {
                        _leftScrollBar.value = 0;
                        Singleton<AvatarMgr>.Instance.ShowFormation(false);
                    }
                    else
                    {
                        _leftScrollBar.value = 1;
                        Singleton<AvatarMgr>.Instance.ShowFormation(true);
                    }
                }

                if ("YouHuaDongTiao".Equals(_mCollidername))
                {
                    if (_rightScrollBar.value <= 0.55f)
                    {
                        _rightScrollBar.value = 0;
                        Singleton<AvatarMgr>.Instance.AllowChallenge(false);
                    }
                    else
                    {
                        _rightScrollBar.value = 1;
                        Singleton<AvatarMgr>.Instance.AllowChallenge(true);
                    }
                }
            }
        }

        /// <summary>
        /// Button clicks go through AttachButtonAnimation with EventDelegate lists. The backdrop
        /// and lineup frames use NGUI UIEventListener onClick, and the manager events deliver
        /// server responses.
        /// </summary>
        private void AddDelegate()
        {
            var onClickList = new List<EventDelegate>();
            onClickList.Add(new EventDelegate(OnCloseClick));
            _ibtnGuanBi.AttachButtonAnimation(onClickList);


            var onClickList_2 = new List<EventDelegate>();
            onClickList_2.Add(new EventDelegate(OnHeadChangeClick));
            _ibtnGengHuanTouXiang.AttachButtonAnimation(onClickList_2);

            var onClickList_3 = new List<EventDelegate>();
            onClickList_3.Add(new EventDelegate(OnNameChangeClick));
            _ibtnGaiMing.AttachButtonAnimation(onClickList_3);

            UIEventListener _banTouMing_EventL = UIEventListener.Get(_banTouMing);
            // Clicking the half-transparent backdrop behind the panel closes it, just like the
            // close button.
            _banTouMing_EventL.onClick += OnBanTouMingClick;

            // These subscriptions are on long-lived singletons, so they must be removed in
            // RemoveDelegate or the handlers keep running after the panel is gone.
            Singleton<AvatarMgr>.Instance.SChangeNameEvent += OnChangeName;
            Singleton<AvatarMgr>.Instance.SChangeAvatarEvent += OnChangeAvatar;

            // Each slot's click target is its child named WangJiangKuang, and OnClick_HeroKuang
            // goes back up to the slot through transform.parent.
            for (int i = 0; i < _wuJiangList.Count; i++)
            {
                GameObject _wuJiangKuang = _wuJiangList[i].transform.Find("WangJiangKuang").gameObject;
                UIEventListener _wuJiangKuang_EnterL = UIEventListener.Get(_wuJiangKuang);
                _wuJiangKuang_EnterL.onClick += OnClick_HeroKuang;
            }
        }

        /// <summary>
        /// Unity calls this when the object is destroyed. It detaches the singleton and listener
        /// handlers added in AddDelegate.
        /// </summary>
        public void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            var onClickList = new List<EventDelegate>();
            onClickList.Remove(new EventDelegate(OnCloseClick));

            UIEventListener _banTouMing_EventL = UIEventListener.Get(_banTouMing);
            _banTouMing_EventL.onClick -= OnBanTouMingClick;

            var onClickList_2 = new List<EventDelegate>();
            onClickList_2.Remove(new EventDelegate(OnHeadChangeClick));

            var onClickList_3 = new List<EventDelegate>();
            onClickList_3.Remove(new EventDelegate(OnNameChangeClick));

            Singleton<AvatarMgr>.Instance.SChangeNameEvent -= OnChangeName;
            Singleton<AvatarMgr>.Instance.SChangeAvatarEvent -= OnChangeAvatar;

            for (int i = 0; i < _wuJiangList.Count; i++)
            {
                GameObject _wuJiangKuang = _wuJiangList[i].transform.Find("WangJiangKuang").gameObject;
                UIEventListener _wuJiangKuang_EnterL = UIEventListener.Get(_wuJiangKuang);
                _wuJiangKuang_EnterL.onClick -= OnClick_HeroKuang;
            }
        }
    }

    /// <summary>
    /// Rename dialog with two stages. GaiMing takes the input and shows the cost, and
    /// QueDingGaiMing repeats the name and the cost for confirmation. It subscribes to
    /// SCheckNameEvent on every Init and unsubscribes through OnDestroy, which the closing handlers
    /// also call directly.
    /// </summary>
    public class GaiMingKuang : MonoBehaviour
    {
        private Transform _transform;
        private GameObject _banTouMing;
        private GameObject _gaiMingObj;
        private UIInput _txtGaiMing;
        private UILabel _txtShuZi;
        private GameObject _ibtnQueDingGaiMing;
        private GameObject _ibtnQuXaoCaoZuo;
        /// <summary>
        /// Key of the ChangeNameCfg row that supplies the rename cost shown in both stages and
        /// checked in OnQueDingClick.
        /// </summary>
        private const int CostType = 1;

        private GameObject _queDingGaiMingObj;
        private UILabel _txtHuoBiShuZi;
        private UILabel _txtName;
        private GameObject _ibtnQueDing;
        private GameObject _ibtnQuXao;

        private string _changeName;
        /// <summary>
        /// A single prompt context reused for every message. Each prompt overwrites ShuoMing and
        /// gives it a fresh empty TiShisList before showing it.
        /// </summary>
        private TiShiKuangContext _context = new TiShiKuangContext();

        /// <summary>
        /// Looks up the two stage roots and the backdrop, then the widgets inside each stage. Init
        /// calls it on every open.
        /// </summary>
        private void FindObj()
        {
            _transform = transform;
            _banTouMing = _transform.FindChild("BanTouMing").gameObject;
            _gaiMingObj = _transform.FindChild("GaiMing").gameObject;
            _queDingGaiMingObj = _transform.FindChild("QueDingGaiMing").gameObject;

            FindGaiMingObj();
            FinQueDingGaiMingObj();
        }



        private void FindGaiMingObj()
        {
            _txtGaiMing = _gaiMingObj.transform.FindChild("txt_GaiMing").GetComponent<UIInput>();
            _txtShuZi = _gaiMingObj.transform.FindChild("txt_ShuZi").GetComponent<UILabel>();
            _ibtnQueDingGaiMing = _gaiMingObj.transform.FindChild("ibtn_QueDingGaiMing").gameObject;
            _ibtnQuXaoCaoZuo = _gaiMingObj.transform.FindChild("ibtn_QuXaoCaoZuo").gameObject;
        }

        private void FinQueDingGaiMingObj()
        {
            _txtHuoBiShuZi = _queDingGaiMingObj.transform.FindChild("txt_HuoBiShuZi").GetComponent<UILabel>();
            _txtName = _queDingGaiMingObj.transform.FindChild("txt_Name").GetComponent<UILabel>();
            _ibtnQueDing = _queDingGaiMingObj.transform.FindChild("ibtn_QueDing").gameObject;
            _ibtnQuXao = _queDingGaiMingObj.transform.FindChild("ibtn_QuXao").gameObject;
        }

        /// <summary>
        /// Wires handlers after the lookups because AddDelegate needs the found buttons. It clears
        /// the input each time so an earlier attempt does not carry over.
        /// </summary>
        public void Init()
        {
            FindObj();
            AddDelegate();

            ShowGaiMing();
            _txtGaiMing.value = string.Empty;
        }

        /// <summary>
        /// Activates this dialog and its input stage, and shows the configured rename cost.
        /// </summary>
        private void ShowGaiMing()
        {
            gameObject.SetActive(true);
            _gaiMingObj.SetActive(true);
            _txtShuZi.text = cfg.CfgGenericity<cfg.ChangeNameCfg>.Get(CostType).CostAmount.ToString();
        }

        private void ShowQueDing()
        {
            _txtHuoBiShuZi.text = cfg.CfgGenericity<cfg.ChangeNameCfg>.Get(CostType).CostAmount.ToString();
            _txtName.text = _changeName;
        }

        /// <summary>
        /// Runs three checks in order. An empty name or any space character shows prompt 14301, a
        /// sensitive word shows 14302, and only a name that passes both is sent to
        /// AvatarMgr.CheckName. The name is stored in _changeName, which later feeds the confirm
        /// label and ChangeName.
        /// </summary>
        private void OnQueDingGaiMingClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Only the plain space is rejected here. Other whitespace such as tabs passes this
            // check.
            if (_txtGaiMing.value.Length < 1 || _txtGaiMing.value.Contains(" "))
            {
                _context.ShuoMing = Utils.GetString(14301);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();

                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            }
            else if (Singleton<SensitiveWordMgr>.Instance.ContainsSensitiveWord(_txtGaiMing.value))
            {
                _context.ShuoMing = Utils.GetString(14302);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            }
            else
            {
                // The check result comes back through SCheckNameEvent, which calls OnCheckName.
                Singleton<AvatarMgr>.Instance.CheckName(_txtGaiMing.value);
                _changeName = _txtGaiMing.value;
            }
        }

        private void OnCheckName(GameServer.Proto.Protocol.SCheckName mgr)
        {
            if (mgr.Available)
            {
                _context.ShuoMing = Utils.GetString(14303);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            }
            else
            {
                _gaiMingObj.SetActive(false);
                _queDingGaiMingObj.SetActive(true);
                ShowQueDing();
            }
        }

        /// <summary>
        /// Compares the configured cost with the player's Yuanbao. When the cost is higher, it
        /// shows a message box whose callback opens the crystal currency shop. Otherwise it sends
        /// ChangeName with the stored name. For example, a cost of 100 with 100 Yuanbao is not
        /// greater, so the change is sent.
        /// </summary>
        private void OnQueDingClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (cfg.CfgGenericity<cfg.ChangeNameCfg>.Get(CostType).CostAmount > Singleton<RoleMgr>.Instance.Yuanbao)
            {
                MessageBoxContext context = new MessageBoxContext();
                context.IsHaveBiaoTi = false;
                context.IsShowWuPin = false;
                context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                MessageBoxContext.MessageBoxContent content = new MessageBoxContext.MessageBoxContent();
                string color = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
                // Wraps the message text in the default colour tag and closes it with NGUI's
                // "[-]", which restores the previous colour.
                content.TextStr = color + Utils.GetString(Utils.GetString(14307)) + "[-]";
                context.MessageBoxContentList.Add(content);
                MessageBox.Show(context, OnChongZhiClick);
                _queDingGaiMingObj.SetActive(false);
                gameObject.SetActive(false);
            }
            else
            {
                // After the request the dialog hides and unsubscribes right away. AvatarUIPanel
                // redraws when SChangeNameEvent arrives.
                Singleton<AvatarMgr>.Instance.ChangeName(_changeName);
                _queDingGaiMingObj.SetActive(false);
                gameObject.SetActive(false);
                OnDestroy();
            }

        }

        /// <summary>
        /// Callback from the not-enough-currency message box. It opens the shop on the crystal tab
        /// and detaches this dialog's handlers.
        /// </summary>
        private void OnChongZhiClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<UIShopBuyCurrency>(param: UIShopBuyCurrency.CurrencyType.Crystal);
            OnDestroy();
        }

        /// <summary>
        /// Cancel on the input stage hides the whole dialog and detaches handlers, so the next Init
        /// starts clean.
        /// </summary>
        private void OnQuXiaoCaoZuoClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// Cancel on the confirm stage hides both the stage and the dialog.
        /// </summary>
        private void OnQuXiaoClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            _queDingGaiMingObj.SetActive(false);
            gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// Clicking the dialog's backdrop closes it the same way as the cancel buttons.
        /// </summary>
        private void OnBanTouMingClick(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            _queDingGaiMingObj.SetActive(false);
            gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// Hooks the four buttons, the backdrop and SCheckNameEvent. Each Init calls this again,
        /// and each close calls OnDestroy to remove the singleton subscription.
        /// </summary>
        private void AddDelegate()
        {
            var onClickList = new List<EventDelegate>();
            onClickList.Add(new EventDelegate(OnQueDingGaiMingClick));
            _ibtnQueDingGaiMing.AttachButtonAnimation(onClickList);

            var onClickList_2 = new List<EventDelegate>();
            onClickList_2.Add(new EventDelegate(OnQuXiaoCaoZuoClick));
            _ibtnQuXaoCaoZuo.AttachButtonAnimation(onClickList_2);


            UIEventListener _banTouMing_EventL = UIEventListener.Get(_banTouMing);
            _banTouMing_EventL.onClick += OnBanTouMingClick;

            var onClickList_3 = new List<EventDelegate>();
            onClickList_3.Add(new EventDelegate(OnQueDingClick));
            _ibtnQueDing.AttachButtonAnimation(onClickList_3);

            var onClickList_4 = new List<EventDelegate>();
            onClickList_4.Add(new EventDelegate(OnQuXiaoClick));
            _ibtnQuXao.AttachButtonAnimation(onClickList_4);

            // This subscription lives on the AvatarMgr singleton, so the dialog keeps receiving
            // check results until RemoveDelegate runs.
            Singleton<AvatarMgr>.Instance.SCheckNameEvent += OnCheckName;
        }

        /// <summary>
        /// Unity calls this on destroy, and the close and confirm handlers above call it directly
        /// to drop the handlers without destroying the object.
        /// </summary>
        public void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            var onClickList = new List<EventDelegate>();
            onClickList.Remove(new EventDelegate(OnQueDingGaiMingClick));

            var onClickList_2 = new List<EventDelegate>();
            onClickList_2.Remove(new EventDelegate(OnQuXiaoCaoZuoClick));

            UIEventListener _banTouMing_EventL = UIEventListener.Get(_banTouMing);
            _banTouMing_EventL.onClick -= OnBanTouMingClick;

            var onClickList_3 = new List<EventDelegate>();
            onClickList_3.Remove(new EventDelegate(OnQueDingClick));

            var onClickList_4 = new List<EventDelegate>();
            onClickList_4.Remove(new EventDelegate(OnQuXiaoClick));

            Singleton<AvatarMgr>.Instance.SCheckNameEvent -= OnCheckName;
        }
    }
}
