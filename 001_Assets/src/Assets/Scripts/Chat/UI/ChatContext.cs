/*
 * Holds friend flag and id, chat kind and z value together.
 */
namespace Assets.Scripts.Chat
{
    public class ChatContext
    {
        public bool IsFromFriend;
        public long FriendId;
        public EnumChat Chat;
        public float zAxis;
    }
}
