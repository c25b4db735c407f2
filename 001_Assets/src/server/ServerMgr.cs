/*
 * Keeps the server list with at most one entry per Id, and stores the chosen server id in
 * PlayerPrefs. GetServerList hands out the live list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Server
{
    /// <summary>
    /// 服务器列表与当前选中的服务器（PlayerPrefs server_id）
    /// </summary>
    public class ServerMgr : Singleton<ServerMgr>
    {
        private const string ServerIdKey = "server_id";

        private readonly List<ServerCfg> _servers = new List<ServerCfg>();

        public void Init()
        {
            _servers.Clear();
        }

        /// <summary> 列表可能下载多次，按 Id 去重，后到的覆盖先到的 </summary>
        public void Add(ServerCfg cfg)
        {
            int i = _servers.FindIndex(t => t.Id == cfg.Id);
            if (i >= 0)
            {
                _servers[i] = cfg;
            }
            else
            {
                _servers.Add(cfg);
            }
        }

        public List<ServerCfg> GetServerList()
        {
            return _servers;
        }

        public void SaveServerId(int id)
        {
            PlayerPrefs.SetInt(ServerIdKey, id);
            PlayerPrefs.Save();
        }

        public int GetCurrentServerId()
        {
            // With no saved id, the first listed server is used, or 0 when the list is empty. For
            // example, list ids 5 and 7 with nothing saved give 5.
            return PlayerPrefs.GetInt(ServerIdKey, _servers.Count > 0 ? _servers[0].Id : 0);
        }
    }
}
