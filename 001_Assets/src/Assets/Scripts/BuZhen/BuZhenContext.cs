/*
 * Carries the setup for one battle: its type, the enemy troops and their backups, the stage and
 * war config ids, the player id and a combat power value. GetZhanLi recomputes the enemy's combat
 * power from the two troop lists.
 */
using System.Collections.Generic;
using Assets.Scripts.Role;
using cfg;
using GameServer.Proto.Public;

namespace Assets.Scripts.BuZhen
{
    public sealed class BuZhenContext
    {
        public BuZhenContext.BuZhenType Type { get; set; }
        public List<UserData> EnemyTroops;
        public List<UserData> EnemyTroopsBackups;
        public int StageId;
        public int stageIndex;
        public int warCfgId;
        public long PlayerId;
        public int ZhanLi;

        /// <summary>
        /// Builds a CardBase for each enemy troop and backup at its level and sums their ZhanLi
        /// values, truncating each value to int before adding it, so 1200.7 and 800.2 total 2000.
        /// Both lists must be non-null.
        /// </summary>
        public int GetZhanLi()
        {
            int result = 0;
            CardBase cardBase = new CardBase();
            foreach (UserData item in EnemyTroops)
            {
                CardCfg card = CardsCfg.Get(item.CfgId);
                cardBase = new CardBase();
                cardBase.Init(0L, card, item.Level, new CardBase.GetJiYiAdditionFun(RoleMgr.GetJiYiAddition),
                    new CardBase.GetCombineHeroAdditionFun(RoleMgr.GetCombineHeroEffectAddtion));
                result += (int) cardBase.getValue(GameServer.Proto.Commom.ArmyPropertyType.ZhanLi);
            }
            foreach (UserData item in EnemyTroopsBackups)
            {
                CardCfg card = CardsCfg.Get(item.CfgId);
                cardBase = new CardBase();
                cardBase.Init(0L, card, item.Level, new CardBase.GetJiYiAdditionFun(RoleMgr.GetJiYiAddition),
                    new CardBase.GetCombineHeroAdditionFun(RoleMgr.GetCombineHeroEffectAddtion));
                result += (int) cardBase.getValue(GameServer.Proto.Commom.ArmyPropertyType.ZhanLi);
            }
            return result;
        }

        public enum BuZhenType
        {
            None,
            //三种副本
            Chapter,
            DifficultChapter,
            //竞技场
            JJC,
            //好友战
            Friend,
            //战役
            ZhanYi,
            //聊天追打
            Chat,
            //劫镖
            RobFactory,
            //公会战
            ClansBattle,
        }

        /// <summary>
        /// One troop entry: whether it is a hero, its position, its card config id, its ZhanFa
        /// value and its level.
        /// </summary>
        public class UserData
        {
            public bool Hero;

            public int Position;

            public int CfgId;

            public int ZhanFa;

            public int Level;
        }
    }	
}
