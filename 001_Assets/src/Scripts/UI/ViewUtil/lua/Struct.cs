/*
 * A plain data holder with public fields for one chat entry and its sender.
 */
namespace Assets.Scripts.Chat
{
    public sealed class ChatInfo
    {
        public string content;
        public int heroTypeId;
        public bool isSelfSend;
        public int level;
        public string roleName;
        public int timestamp;
        public int vipLevel;
    }
}
