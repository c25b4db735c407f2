namespace GameServer.Proto.Commom
{
    /// <summary>
    /// 聊天类型枚举
    /// </summary>
    public enum EnumChatType
    {
        /// <summary>
        /// 系统发送的消息
        /// </summary>
        System,

        /// <summary>
        /// 世界聊天消息
        /// </summary>
        WorldChat,

        /// <summary>
        /// 私聊消息
        /// </summary>
        Whisper,

        /// <summary>
        /// 公会消息
        /// </summary>
        Association,

        //客户端用的名字
        World = WorldChat, Asso = Association, Friend = Whisper,
        /// <summary>
        /// EnumChatTypeBroadcast resolves to Association (3), and Friend resolves to Whisper (2).
        /// Neither is a separate channel.
        /// </summary>
        EnumChatTypeSys = System, EnumChatTypeMsg = WorldChat, EnumChatTypeWhisper = Whisper, EnumChatTypeBroadcast = Association
    }
}
