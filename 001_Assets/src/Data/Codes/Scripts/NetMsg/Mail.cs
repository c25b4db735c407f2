/*
 * Declares the mail messages. CDelMail 10345/10346 and CReadMail 10347/10348 each pair a request
 * with a reply one code higher, SAllMails 10349 and SNewMail 10350 have no request, and the
 * CReadOnly pair sits at 10356/10357.
 */
namespace Assets.Scripts.NetMsg.Mail
{
    public class CDelMail : MsgEx<GameServer.Proto.Protocol.Mail.CDelMail> { public CDelMail() { _type = 10345; } }
    public class CReadMail : MsgEx<GameServer.Proto.Protocol.Mail.CReadMail> { public CReadMail() { _type = 10347; } }
    /// <summary>
    /// The ReadOnly types use the higher codes 10356/10357 even though they are declared before
    /// SAllMails.
    /// </summary>
    public class CReadOnly : MsgEx<GameServer.Proto.Protocol.Mail.CReadOnly> { public CReadOnly() { _type = 10356; } }
    public class SReadOnly : MsgEx<GameServer.Proto.Protocol.Mail.SReadOnly> { public SReadOnly() { _type = 10357; } }
    public class SAllMails : MsgEx<GameServer.Proto.Protocol.Mail.SAllMails> { public SAllMails() { _type = 10349; } }
    public class SDelMail : MsgEx<GameServer.Proto.Protocol.Mail.SDelMail> { public SDelMail() { _type = 10346; } }
    public class SNewMail : MsgEx<GameServer.Proto.Protocol.Mail.SNewMail> { public SNewMail() { _type = 10350; } }
    public class SReadMail : MsgEx<GameServer.Proto.Protocol.Mail.SReadMail> { public SReadMail() { _type = 10348; } }
}
