/*
 * Mail kinds: None is 0 and Chapter1Guide is 1. BOSS follows an alias of 1 and so reads as 2.
 */
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.Mail
{
    public enum MailType
    {

        None,

        /// <summary>
        /// 第一章新手指导胜利邮件
        /// </summary>
        Chapter1Guide,

        //客户端用的名字
        MailTypeSystemMail = None, KXSG_Sys_3Hero = Chapter1Guide, BOSS
    }
}
