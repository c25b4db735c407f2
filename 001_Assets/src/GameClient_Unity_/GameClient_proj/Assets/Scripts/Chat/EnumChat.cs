
/*
 * Chat modes: channel chat is 0 and private chat is 1.
 */
namespace Assets.Scripts.Chat
{
    public enum EnumChat
    {
        PinDao,//频道聊天
        SiLiao,//私聊
    }
}
