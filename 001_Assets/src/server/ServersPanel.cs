/*
 * Builds a server-selection screen from the login panel's date-sorted server list. It shows two
 * "recent" slots, read from the PlayerPrefs keys server_id1 and server_id2, and a grid with one
 * instantiated button per server. Awake registers the view and caches child transforms, and Start
 * then loads the list, validates and shows the recent slots, builds the grid and wires the
 * recent-slot clicks. Each click saves the chosen server id through ServerMgr and sets a selection
 * flag; the shared button-animation callback returns to LoginPanel only when that flag is set.
 * OnDestroy unsubscribes the click handlers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Login;
using Assets.Scripts.Server;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Server
{
	public class ServersPanel : View
	{
		/// <summary>
		/// Count of leading entries in the sorted list that get the "New" tag, so indexes 0 to 3
		/// show it and index 4 onward hide it.
		/// </summary>
		private const int MNewServersCount = 4;
		/// <summary>
		/// Init replaces this with the LoginPanel's list object, so both panels share one list and
		/// its date ordering decides which servers are "new".
		/// </summary>
		private List<ServerCfg> _mServersList = new List<ServerCfg>();
		private GameObject Root;
		private GameObject BeiTelvarel;
		private GameObject BiaoTi;
		private GameObject Di;
		private GameObject ibtn_SanGuMaoLu;
		private GameObject ibtn_ZhuLuZhongYuan;
		private GameObject LieBiao;
		private GameObject ShangHuaXian;
		private GameObject XiaHuaXian;
		private GameObject Xin;
		private GameObject ZuiJinDengLu;

		private Transform _mRecent1Tans;
		private Transform _mRecent2Tans;
		private Transform _mAllServersTrans;
		private Transform _mGridTrans;
		private UIGrid _mGridScript;
		/// <summary>
		/// Reset in Init and set by any of the three click handlers; OnClickServerAniBtn reads it
		/// to decide whether leaving the panel is allowed.
		/// </summary>
		private bool _mIsHasSeleted;
		
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            // Caches the transforms here so that Start, which runs later, can use them in Init and
            // AddDelegate.
            FindObjs();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
        }

        /// <summary>
        /// 寻找物件
        /// </summary>
        public void FindObjs()
        {
            Root = this.gameObject;
            BeiTelvarel = Root.transform.Find("BeiTelvarel").gameObject;
            BiaoTi = Root.transform.Find("BiaoTi").gameObject;
            Di = Root.transform.Find("Di").gameObject;
            ShangHuaXian = Root.transform.Find("ShangHuaXian").gameObject;
            XiaHuaXian = Root.transform.Find("XiaHuaXian").gameObject;
		
            ZuiJinDengLu = Root.transform.Find("ZuiJinDengLu").gameObject;

            // Both recent slots live under one parent and are shown or hidden on their own by
            // ShowRecent2.
            _mRecent1Tans = Root.transform.Find("Recent2Servers/Recent1");
            _mRecent2Tans = Root.transform.Find("Recent2Servers/Recent2");
            _mAllServersTrans = Root.transform.Find("AllServers");
            _mGridTrans = _mAllServersTrans.Find("Grid");
            // Items are parented under this grid in ShowAllServers, and this UIGrid lays them out.
            _mGridScript = _mGridTrans.GetComponent<UIGrid>();
        }

        /// <summary>
        /// 添加攫取对象与按键效果
        /// </summary>
        private void AddDelegate()
        {
            // A single callback list is shared by both recent slots, so their button animations
            // end in the same OnClickServerAniBtn check.
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(OnClickServerAniBtn));
            // Only a slot whose key still exists gets a server id and a click handler; ShowRecent2
            // has already deleted stale keys by this point.
            if (PlayerPrefs.HasKey("server_id1"))
            {
                int serverId = PlayerPrefs.GetInt("server_id1");
                // Stores the server id on the slot object, and the click handler reads it back
                // with UIContext.Get<int>.
                UIContext.Attach(_mRecent1Tans.gameObject, serverId);
                UIEventListener.Get(_mRecent1Tans.gameObject).onClick += OnClick_Recent1;
                _mRecent1Tans.gameObject.AttachButtonAnimation(list);
            }

            if (PlayerPrefs.HasKey("server_id2"))
            {
                int serverId = PlayerPrefs.GetInt("server_id2");
                UIContext.Attach(_mRecent2Tans.gameObject, serverId);
                UIEventListener.Get(_mRecent2Tans.gameObject).onClick += OnClick_Recent2;
                _mRecent2Tans.gameObject.AttachButtonAnimation(list);
            }
        }

        protected override void Start()
        {
            base.Start();
            // Init must come before AddDelegate, because ShowRecent2 may delete invalid keys and
            // AddDelegate wires only the keys that remain.
            Init();
            AddDelegate();
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// 初始化服务器列表
        /// </summary>
        private void Init()
        {
            _mIsHasSeleted = false;
            _mServersList = ViewManager.Ins.GetView<LoginPanel>().DateSortedServersList;
            // Both Show methods read _mServersList, so the assignment above has to happen first.
            ShowRecent2();
            ShowAllServers();
        }

        /// <summary>
        /// 新方式改变的服务器按键方式
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_Recent1(GameObject clickObj)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            // The id comes from the value that AddDelegate attached to the clicked slot.
            Singleton<ServerMgr>.Instance.SaveServerId(UIContext.Get<int>(clickObj));
            _mIsHasSeleted = true;
        }

        private void OnClickServerAniBtn()
        {
            // Without a prior server click, the panel stays open and only logs an error.
            if (_mIsHasSeleted)
            {
                // Shows and refreshes the login panel before this panel is removed.
                ViewManager.Ins.ShowView<LoginPanel>();
                ViewManager.Ins.GetView<LoginPanel>().RefreshData();
                ViewManager.Ins.Destroy<ServersPanel>();
            }
            else
            {
                Debug.LogError("Error:ServersPanel--->Not Have Select A Server!");
            }
        }

        /// <summary>
        /// 最近２个服务器
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_Recent2(GameObject clickObj)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
           
            Singleton<ServerMgr>.Instance.SaveServerId(UIContext.Get<int>(clickObj));
            _mIsHasSeleted = true;
        }

        /// <summary>
        /// Cleans up the saved recent ids, then fills the two slots with each server's name and
        /// "New" tag.
        /// </summary>
        private void ShowRecent2()
        {
            //自动处理ＰｌａｙｅｒＰｒｅｆｓ ＩＤ为０的个数，处理可预见或不可预见的ＢＵＧ
            #region 自动处理ＰｌａｙｅｒＰｒｅｆｓ
            if (PlayerPrefs.HasKey("server_id1"))
            {
                // When the first id is no longer in the list, both keys are deleted and both slots
                // hidden, since slot 2 is never shown without slot 1.
                if (
                    !_mServersList.Exists(t => t.Id == PlayerPrefs.GetInt("server_id1")))
                {
                    PlayerPrefs.DeleteKey("server_id1");
                    PlayerPrefs.DeleteKey("server_id2");
                    PlayerPrefs.Save();
                    _mRecent1Tans.gameObject.SetActive(false);
                    _mRecent2Tans.gameObject.SetActive(false);
                    return;
                }
            }
            // A stale second id removes only its own key, and slot 1 still shows.
            if (PlayerPrefs.HasKey("server_id2"))
            {
                if (
                    !_mServersList.Exists(t => t.Id == PlayerPrefs.GetInt("server_id2")))
                {
                    PlayerPrefs.DeleteKey("server_id2");
                    PlayerPrefs.Save();
                }
            }
            // A second id left without a first one, for example after the step above deleted key 1
            // in an earlier session, is discarded and both slots are hidden.
            if (PlayerPrefs.HasKey("server_id2") && !PlayerPrefs.HasKey("server_id1"))
            {
                PlayerPrefs.DeleteKey("server_id2");
                PlayerPrefs.Save();

                _mRecent1Tans.gameObject.SetActive(false);
                _mRecent2Tans.gameObject.SetActive(false);
                return;
            }
           
            // Ids of zero or below count as invalid, and either one clears both keys.
            if (PlayerPrefs.HasKey("server_id1")&&PlayerPrefs.GetInt("server_id1") <= 0)
            {
                PlayerPrefs.DeleteKey("server_id1");
                if (PlayerPrefs.HasKey("server_id2"))
                {
                    PlayerPrefs.DeleteKey("server_id2");
                }
                PlayerPrefs.Save();
                _mRecent1Tans.gameObject.SetActive(false);
                _mRecent2Tans.gameObject.SetActive(false);
                return;
            }
            if (PlayerPrefs.HasKey("server_id2") && PlayerPrefs.GetInt("server_id2") <= 0)
            {
                PlayerPrefs.DeleteKey("server_id2");
                if (PlayerPrefs.HasKey("server_id1"))
                {
                    PlayerPrefs.DeleteKey("server_id1");
                }
                PlayerPrefs.Save();
                _mRecent1Tans.gameObject.SetActive(false);
                _mRecent2Tans.gameObject.SetActive(false);
                return;
            }
            #endregion

            // Finds the saved server's position in the sorted list by a linear scan. For example,
            // index 2 is below 4 and shows "New", while index 5 hides it.
            if (PlayerPrefs.HasKey("server_id1"))
            {
                int id = PlayerPrefs.GetInt("server_id1");
                int index = -1;
                for (int i = 0; i < _mServersList.Count; i++)
                {
                    if (_mServersList[i].Id == id)
                    {
                        index = i;
                        break;
                    }
                }
                if (index < MNewServersCount)
                {
                    _mRecent1Tans.Find("Animation/New").gameObject.SetActive(true);
                }
                else
                {
                    _mRecent1Tans.Find("Animation/New").gameObject.SetActive(false);
                }
                // The checks above ensure the id is in the list here, so Find returns an entry.
                _mRecent1Tans.Find("Animation/Name").GetComponent<UILabel>().text =
                    _mServersList.Find(t => t.Id == PlayerPrefs.GetInt("server_id1")).Name;
                _mRecent1Tans.gameObject.SetActive(true);
            }
            else
            {
                _mRecent1Tans.gameObject.SetActive(false);
            }

            // Same steps as slot 1, using server_id2.
            if (PlayerPrefs.HasKey("server_id2"))
            {
                int id = PlayerPrefs.GetInt("server_id2");
                int index = -1;
                for (int i = 0; i < _mServersList.Count; i++)
                {
                    if (_mServersList[i].Id == id)
                    {
                        index = i;
                        break;
                    }
                }
                if (index < MNewServersCount)
                {
                    _mRecent2Tans.Find("Animation/New").gameObject.SetActive(true);
                }
                else
                {
                    _mRecent2Tans.Find("Animation/New").gameObject.SetActive(false);
                }
                _mRecent2Tans.Find("Animation/Name").GetComponent<UILabel>().text =
                    _mServersList.Find(t => t.Id == PlayerPrefs.GetInt("server_id2")).Name;
                _mRecent2Tans.gameObject.SetActive(true);
            }
            else
            {
                _mRecent2Tans.gameObject.SetActive(false);
            }
        }

        private void ShowAllServers()
        {
            // Every grid item shares one callback list that runs OnClickServerAniBtn when its
            // button animation fires.
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(OnClickServerAniBtn));
            int num= _mServersList.Count;

            // Loads the prefab once and clones it for each server.
            GameObject src_item = Resources.Load("UI/ServerBtnItem") as GameObject;
            for (int i = 0; i < num; i++)
            {
                GameObject go = Instantiate(src_item) as GameObject;
                // Resets the local transform after parenting so that the grid alone sets item
                // positions.
                go.transform.parent = _mGridTrans;
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one;
                // Zero-pads the index to the width of the count so that alphabetic order matches
                // list order. With 12 servers the names run from "Server00" to "Server11"; without
                // padding "Server10" would sort before "Server2".
                go.name = "Server" + i.ToString().PadLeft(num.ToString().Length, '0');
                go.SetActive(true);
                go.transform.Find("Animation/Name").GetComponent<UILabel>().text = _mServersList[i].Name;
                // Uses the same rule as the recent slots, so the first four items of the
                // date-sorted list are tagged new.
                if (i < MNewServersCount)
                {
                    go.transform.Find("Animation/New").gameObject.SetActive(true);
                }
                else
                {
                    go.transform.Find("Animation/New").gameObject.SetActive(false);
                }
                UIEventListener listener = UIEventListener.Get(go);
                listener.onClick += OnClick_Server;

                go.AttachButtonAnimation(list);

                // Attaches the server id that OnClick_Server reads back.
                UIContext.Attach(go, _mServersList[i].Id);
                Debug.LogWarning("#Server" + i + "\tName:" + _mServersList[i].Name + "\tId:" + _mServersList[i].Id + "\t Ip:  " + _mServersList[i].Host + ":"+_mServersList[i].Port);
            }
            // Alphabetic sorting depends on the padded names above, and Reposition then lays out
            // all items at once.
            _mGridScript.sorting = UIGrid.Sorting.Alphabetic;
            _mGridScript.enabled = true;
            _mGridScript.Reposition();
        }

        /// <summary>
        /// Works like the recent-slot handlers: it plays the click sound, saves the attached id and
        /// marks a selection.
        /// </summary>
        private void OnClick_Server(GameObject clickObj)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            Singleton<ServerMgr>.Instance.SaveServerId(UIContext.Get<int>(clickObj));
            _mIsHasSeleted = true;
        }

        protected override void onDestroy()
        {
        }

        /// <summary>
        /// The Unity message handler, separate from the empty onDestroy override, is where the
        /// click handlers are detached.
        /// </summary>
        private void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            // Walks every grid child created by ShowAllServers and detaches its handler.
            int num=_mGridTrans.childCount;
            for (int i = 0; i < num; i++)
            {
                UIEventListener listener = UIEventListener.Get(_mGridTrans.GetChild(i).gameObject);
                listener.onClick -= OnClick_Server;
            }
            UIEventListener rc1 = UIEventListener.Get(_mRecent1Tans.gameObject);
            // A recent slot that had no saved key never got a handler, so its onClick is checked
            // before removal.
            if (rc1.onClick != null)
            {
                rc1.onClick -= OnClick_Recent1;
            }
            UIEventListener rc2 = UIEventListener.Get(_mRecent2Tans.gameObject);
            if (rc2.onClick != null)
            {
                rc2.onClick -= OnClick_Recent2;
            }
        }
    }
}
