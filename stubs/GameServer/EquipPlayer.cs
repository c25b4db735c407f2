// Stand-in game server: the player state of equipment (job D7): owned equipment, equipment pieces, next equipment id.
using System.Collections.Generic;
using GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 拥有的装备（穿戴的武将记在 UseHero 与阵上 Troop.ItemIds）、装备碎片（碎片表 id → 数量） </summary>
        public List<SItem> Equipments = new List<SItem>();
        public Dictionary<int, int> EquipPieces = new Dictionary<int, int>();
        public long NextEquipId;

        public SItem Equip(long id) { return Equipments.Find(e => e.Id == id); }
    }
}
