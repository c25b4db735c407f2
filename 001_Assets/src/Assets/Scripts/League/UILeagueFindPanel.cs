/*
 * Search panel that looks up a clan by its numeric id. The find button parses the input and, for a
 * non-zero id, asks ClanMgr to search. The find event shows or hides the single result element
 * according to bSuccess and fills it through the inherited LoadGridElement. The handler is
 * attached and detached in the EventRegister and EventRemove overrides of LeagueMainView.
 */
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using cfg;

namespace Assets.Scripts.League
{
    public class UILeagueFindPanel : LeagueMainView
    {
        #region [VARIABLES]

        /// <summary>
        /// Panel Root
        /// </summary>
        GameObject Root;

        UIInput _txt_Input;

        GameObject _btnFind;

        GameObject _scrollGrid;

        GameObject _leagueElement;

        /// <summary>
        /// These are references inside the result element, cached in Awake.
        /// </summary>
        GameObject _txt_JoinCondition, _txt_MemberNum, _txt_LevelLimit, _txt_Announcement;
        GameObject _LMIcon;
        GameObject _btn_Join, _btn_JoinRequest;
        GameObject _txt_LeagueLevel, _txt_LeagueName;
        #endregion

        #region [INIT]

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Assets.Scripts.UI.ViewManager.Ins.addView(this);
            Root = gameObject;
            _btnFind = Root.FindChildGameObject("btn_Find");
            _txt_Input = Root.FindChildGameObject("txt_Input").GetComponent<UIInput>();
            _scrollGrid = Root.FindChildGameObject("Grid");
            _leagueElement = Root.FindChildGameObject("LeagueElement");
            _txt_JoinCondition = _leagueElement.FindChildGameObject("txt_JoinCondition");
            _txt_MemberNum = _leagueElement.FindChildGameObject("txt_MemberNum");
            _txt_LevelLimit = _leagueElement.FindChildGameObject("txt_LevelLimit");
            _txt_Announcement = _leagueElement.FindChildGameObject("txt_Announcement");
            _LMIcon = _leagueElement.FindChildGameObject("LMIcon");
            _btn_Join = _leagueElement.FindChildGameObject("btn_Join");
            _btn_JoinRequest = _leagueElement.FindChildGameObject("btn_JoinRequest");
            _txt_LeagueLevel = _leagueElement.FindChildGameObject("txt_LeagueLevel");
            _txt_LeagueName = _leagueElement.FindChildGameObject("txt_LeagueName");
            // The result element stays hidden until the first search reply.
            _leagueElement.SetActive(false);
            AddButtonEvent();
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
        }

        protected override void onHide(System.Type childView = null)
        {
            base.onHide(null);
        }

        protected override void onDestroy()
        {
            base.onDestroy();
        }

        protected override void onInit()
        {
            base.onInit();
        }

        protected override void EventRegister()
        {
            base.EventRegister();
            Singleton<ClanMgr>.Instance.OnClanFindEvent += OnLeagueFindEvent;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanFindEvent -= OnLeagueFindEvent;
        }

        #endregion
        #region Add Button Event

        /// <summary>
        /// Add Event For Button
        /// </summary>
        private void AddButtonEvent()
        {
            UIEventListener.Get(_btnFind).onClick = OnFindClick;
        }

        #endregion

        void LoadLeagueElement(SClanFind info)
        {
            // The whole element and the reply's ItemResult are passed to the base class.
            LoadGridElement(_leagueElement, info.ItemResult);
        }
        #region  On Click

        void OnFindClick(GameObject btn)
        {

            int ID = 0;
            // TryParse gives 0 for empty, non-numeric or out-of-range input such as "abc" or
            // "12a", and 0 itself is rejected. Negative ids such as "-5" parse and are sent.
            int.TryParse(_txt_Input.value, out ID);
            if (ID == 0)
            {
                MsgAlert.AlertBox.Show("请输入公会ID,只能输入数字", 54, 54, 54, 255);
                return;
            }
            Singleton<ClanMgr>.Instance.QuestCClanFind(ID);

        }

        void OnLeagueFindEvent(object arg)
        {
            SClanFind sClanFind = (SClanFind)arg;
            // Visibility follows bSuccess, but the result is loaded either way. A failed search
            // still passes ItemResult to LoadGridElement while the element stays hidden.
            _leagueElement.SetActive(sClanFind.bSuccess);
            LoadLeagueElement(sClanFind);
        }

        #endregion
    }
}
