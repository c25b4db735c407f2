/*
 * Request and reply for finishing a tutorial guide group. The reply carries the group id and the
 * UserData flag back, and adds whether the group is now completed.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Guide
{
    //引导组完成(UserData为false时只是存档点)
    [ProtoContract]
    public class CGuideComplete
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public bool UserData { get; set; }
    }

    [ProtoContract]
    public class SGuideComplete
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public bool IsCompleted { get; set; }

        [ProtoMember(3)]
        public bool UserData { get; set; }
    }
}
