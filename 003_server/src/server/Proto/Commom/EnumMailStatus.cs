namespace GameServer.Proto.Commom
{
	/// <summary>
	/// 邮件状态.
	/// </summary>
	public enum EnumMailStatus
	{
        /// <summary>
        /// 未读
        /// </summary>
        UnRead,

        /// <summary>
        /// 已读
        /// </summary>
        ReadOnly,

        /// <summary>
        /// 已读, 部分领取 (提醒自己领取附件~ 不要漏领)
        /// </summary>
        HalfReceive,

        /// <summary>
        /// 附件已领取 (已读或未读皆可领取)
        /// </summary>
        Received,

        //客户端用的名字
        UNREAD = UnRead, MailStatusNotRead = UnRead, EnumMailStatus_New = UnRead,
        /// <summary>
        /// UNRECEIVED resolves to HalfReceive (2).
        /// </summary>
        READ = ReadOnly, EnumMailStatusRead = ReadOnly, UNRECEIVED = HalfReceive,
        /// <summary>
        /// EEnd is Received (3), the last status. A new status appended after it gets 4.
        /// </summary>
        RECEIVED = Received, MailStatusPicked = Received, EEnd = Received
    }
}
