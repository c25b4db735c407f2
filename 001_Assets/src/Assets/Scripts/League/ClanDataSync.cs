/*
 * Applies single-property updates about a user, pushed by the server, to every local copy of that
 * user: the player's own role data when the ID matches RoleId, the matching clan member entry and
 * the matching friend entry. eType selects the field, StringValue carries the name, and LongValue
 * carries every numeric or boolean value, which is cast to the target field's type. The three
 * updates run one after another for every message, so a single message can change several copies.
 * Init must run first to subscribe the handler.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Friends;
using Assets.Scripts.Friend;
using Assets.Scripts.Role;
using Assets.Scripts.Avatar;
namespace Assets.Scripts.League
{
    public class CDataSync : Singleton<CDataSync>
    {
        public void Init( )
        {
            // Call once; subscribing twice would apply each update twice.
            MsgEx<SUpdateRelationData>.handler += OnSUpdateRelationData;
        }
        public void OnSUpdateRelationData( SUpdateRelationData msg )
        {
            //从登陆数据过来
            if ( msg.UserId == RoleMgr.Instance.RoleId )
            {
                switch ( msg.eType )
                {
                    case EnumPropertyType.Level:
                        {
                            // The long is cast unchecked, so a value outside int range wraps
                            // instead of throwing.
                            RoleMgr.Instance.Level = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Name:
                        {
                            RoleMgr.Instance.RoleName = msg.StringValue;
                            break;
                        }
                    case EnumPropertyType.Sex:
                        {
                            // Convert.ToBoolean on a long gives false for 0 and true for any other
                            // value.
                            RoleMgr.Instance.Sex = Convert.ToBoolean( msg.LongValue );
                            break;
                        }
                    case EnumPropertyType.VipLevel:
                        {
                            RoleMgr.Instance.VipLevel = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Avatar:
                        {
                            AvatarMgr.Instance.AvatarId = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Power:
                        {
                            RoleMgr.Instance.FightValue = (int)msg.LongValue;
                            // FightValue is set first so the change handler reads the new value.
                            RoleMgr.Instance.OnSRoleFightingPowerChanged();
                            UnityEngine.Debug.LogError( "##客户端不支持接收" + msg.eType.ToString( ) );
                            break;
                        }
                    case EnumPropertyType.ClanContributeCount:
                        {
                            // Not applied to the player's own data here; the clan member copy
                            // picks it up in SyncClanMember.
                            UnityEngine.Debug.LogError( "##未处理" + msg.eType.ToString( ) );
                            break;
                        }
                    default:
                        {
                            // Types without a case are logged and leave role data unchanged.
                            UnityEngine.Debug.LogError( "##未处理" + msg.eType.ToString( ) );                            break;
                        }
                }
            }
            //从帮派数据过来
            SyncClanMember(msg);
            //从好友数据过来
            SyncFriend(msg);
            return;
        }
        void SyncClanMember( SUpdateRelationData msg )
        {
            // Scans every member and matches on the key, which is compared with msg.UserId, so
            // only entries whose key equals the user ID are updated.
            foreach ( KeyValuePair<long, MsgItemClanMember> it in ClanMgr.Instance.ClanData.Items )
            {
                if ( it.Key != msg.UserId )
                {
                    continue;
                }
                switch ( msg.eType )
                {
                    case EnumPropertyType.Level:
                        {
                            it.Value.Level = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Name:
                        {
                            it.Value.NickName = msg.StringValue;
                            break;
                        }
                    case EnumPropertyType.Sex:
                        {
                            it.Value.Sex = Convert.ToBoolean( msg.LongValue );
                            break;
                        }
                    case EnumPropertyType.VipLevel:
                        {
                            it.Value.VipLv = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Avatar:
                        {
                            it.Value.ImageHeadID = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Power:
                        {
                            it.Value.Power = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.ClanContributeCount:
                        {
                            // ClanContributeCount is stored only on clan member entries, in
                            // SurplusContriBute.
                            it.Value.SurplusContriBute = (int)msg.LongValue;
                            break;
                        }
                    default:
                        {
                            // Unknown types are logged once for each matching member and change
                            // nothing.
                            UnityEngine.Debug.LogError( "##未处理" + msg.eType.ToString( ) );                            break;
                        }
                }
            }
        }
        void SyncFriend( SUpdateRelationData msg )
        {
            // Matches friends by Id; every friend with that Id is updated, not just the first.
            foreach (SFriend it in FriendMgr.Instance.AllFriends)
            {
                if (it.Id != msg.UserId)
                {
                    continue;
                }
                switch (msg.eType)
                {
                    case EnumPropertyType.Level:
                        {
                            // Friend level is cast to short, so values outside short range wrap,
                            // unlike the int fields elsewhere.
                            it.Level = (short)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Name:
                        {
                            it.Name = msg.StringValue;
                            break;
                        }
                    case EnumPropertyType.Sex:
                        {
                            it.Sex = Convert.ToBoolean(msg.LongValue);
                            break;
                        }
                    case EnumPropertyType.VipLevel:
                        {
                            it.VipLv = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Avatar:
                        {
                            it.Avatar = (int)msg.LongValue;
                            break;
                        }
                    case EnumPropertyType.Power:
                        {
                            it.Power = (int)msg.LongValue;
                            break;
                        }
                    // Listed explicitly so this type skips the default branch's error log.
                    case EnumPropertyType.ClanContributeCount:
                        {
                            //好友数据不需要同步
                            break;
                        }
                    default:
                        {
                            // Other types are logged and change no friend fields.
                            UnityEngine.Debug.LogError("##未处理" + msg.eType.ToString());
                            break;
                        }
                }
            }
        }
    }
}
