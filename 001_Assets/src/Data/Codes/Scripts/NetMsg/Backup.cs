/*
 * Wrappers for backup messages in the BackUps protocol namespace: one C/S pair for fetching a
 * backup and two S-only classes, with _type values from 10501 to 10506.
 */
namespace Assets.Scripts.NetMsg.Backup
{
    public class CGetBackUp : MsgEx<GameServer.Proto.Protocol.BackUps.CGetBackUp> { public CGetBackUp() { _type = 10501; } }
    public class SGetBackUp : MsgEx<GameServer.Proto.Protocol.BackUps.SGetBackUp> { public SGetBackUp() { _type = 10502; } }
    public class SAutoBackUp : MsgEx<GameServer.Proto.Protocol.BackUps.SAutoBackUp> { public SAutoBackUp() { _type = 10504; } }
    public class SAsyncConfirmBackUp : MsgEx<GameServer.Proto.Protocol.BackUps.SAsyncConfirmBackUp> { public SAsyncConfirmBackUp() { _type = 10506; } }
}
