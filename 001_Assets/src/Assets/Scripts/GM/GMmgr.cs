/*
 * Sends game-master requests to the server through one shared instance. Each public method copies
 * its arguments into a protocol data object, wraps that in the matching outgoing message with
 * SetData, and passes it to OnlineMgr.Ins.Send. Nothing is returned and no reply is handled here.
 * No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.GM;

using Assets.Scripts.NetMsg.Online;
using GameServer.Proto.Commom;

namespace Assets.Scripts.GM
{
    public class GMmgr : Singleton<GMmgr>
    {
        /// <summary>
        /// Names of five command groups. ProcessCmd sends whatever text it is given and does not
        /// check it against this list.
        /// </summary>
        public readonly string[] List = new string[]
            {
                "CardCmd",
                "EquipCmd",
                "PropertyCmd",
                "StageCmd",
                "GoodCmd"
            };


        public void ProcessCmd(string cmd)
        {
            // The unqualified CGmCmd is the outgoing message wrapper, and the fully qualified type
            // is its payload. The command string goes into the payload as is, without parsing.
            var gmCmd = new CGmCmd();
            GameServer.Proto.Protocol.CGmCmd data = new GameServer.Proto.Protocol.CGmCmd()
                                                             {
                                                                 Cmd = cmd
                                                             };
            gmCmd.SetData(data);
            OnlineMgr.Ins.Send(gmCmd);
        }

        /// <summary>
        /// Sends one reward mail: targetId picks the player, itemType with cfgId and amount
        /// describe the reward, and title and content are the mail text. Every value is forwarded
        /// without range or null checks.
        /// </summary>
        public void ProcessMailCmd(long targetId, EnumRewardType itemType, int cfgId, int amount, string content, string title)
        {
            var gmCmd = new CGmReward();
            GameServer.Proto.Protocol.GmBox.CGmReward data = new GameServer.Proto.Protocol.GmBox.CGmReward()
                                                             {
                                                                 TargetId = targetId,
                                                                 Type = itemType,
                                                                 CfgId = cfgId,
                                                                 Amount = amount,
                                                                 Content = content,
                                                                 Title = title
                                                             };
            gmCmd.SetData(data);
            OnlineMgr.Ins.Send(gmCmd);
        }

        /// <summary>
        /// Start and end times travel as plain strings and are neither parsed nor validated here.
        /// playTimes and playInterval are forwarded exactly as given.
        /// </summary>
        public void ProcessGongGaoCmd(string gongGaoString, string startTime, string endTime, int playTimes, int playInterval)
        {
            var gmCmd = new CGmGongGao();
                    GameServer.Proto.Protocol.GmBox.CGmGongGao data = new GameServer.Proto.Protocol.GmBox.CGmGongGao()
                                                                     {
                                                                         GongGaoString = gongGaoString,
                                                                         StartTime = startTime,
                                                                         EndTime = endTime,
                                                                         PlayTimes = playTimes,
                                                                         PlayInterval = playInterval
                                                                     };
                    gmCmd.SetData(data);
            OnlineMgr.Ins.Send(gmCmd);
        }

    }
}
