/*
 * Sends a list of SFriend entries as repeated field 1; with no entries it decodes as null because
 * no constructor initializes it.
 */
using System.Collections.Generic;
using ProtoBuf;
//持续推送其他玩家请求玩家好友 SFriendAsk
namespace GameServer.Proto.Protocol.Friends
{    
    [ProtoContract]
    public class SFriendAsk
    {
        List<SFriend> friends;
        //对方的信息
        [ProtoMember(1, IsRequired = true)]
        public List<SFriend> Friends
        {
            get { return this.friends; }
            set { this.friends = value; }
        }
    }
}
