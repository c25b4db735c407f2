/*
 * Holds the private chat history with one friend, identified by the friend's id. Messages are kept
 * in the order Add and AddRange receive them.
 */
using System.Collections.Generic;
using Assets.Scripts.Friend;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;

namespace Assets.Scripts.Chat
{
    /// <summary>
    /// 与一位好友的私聊记录
    /// </summary>
    public class PersonalData
    {
        public long Id { get; private set; }
        public List<SChatData> ChatDatas { get; private set; }

        public PersonalData(long id)
        {
            Id = id;
            ChatDatas = new List<SChatData>();
        }

        public SFriend Person
        {
            // Person is searched in FriendMgr.AllFriends on every read, so it yields null when
            // that id is not in the list.
            get { return FriendMgr.Instance.AllFriends.Find(s => s.Id == Id); }
        }

        public void Add(SChatData data)
        {
            ChatDatas.Add(data);
        }

        public void AddRange(IEnumerable<SChatData> datas)
        {
            ChatDatas.AddRange(datas);
        }
    }
}
