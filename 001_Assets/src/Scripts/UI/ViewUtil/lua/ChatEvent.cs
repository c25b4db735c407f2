/*
 * Static delegate hooks that any code can subscribe to or invoke to signal chat updates.
 */
using Assets.Scripts.Public;

namespace Assets.Scripts.Chat
{
    public class ChatEvent
    {
        public static Utils.ObjectDelegate OnAddChatInfoUnion;
        public static Utils.ObjectDelegate OnAddChatInfoWorld;
        public static Utils.VoidDelegate OnChatNewChanged;
        public static Utils.VoidDelegate OnChatNumChanged;
        
    }
}
