/*
 * Supplies the icon and quality-border sprites for a reward item, chosen by reward type.
 */
namespace Assets.Scripts.Activities
{
    using GameServer.Proto.Commom;
    using GameServer.Proto.Protocol;
    using global::cfg;
    using Public;

    public static class LoginRewardExtension
    {
        /// <summary>
        /// Every border uses the KuangAtlas atlas. Cards and equipment build the border name from
        /// quality: a card of quality 3 gets WuJiang3, and equipment of quality 5 gets ZhuangBei5.
        /// Pieces and properties use fixed borders. Types outside the switch return all four
        /// outputs empty.
        /// </summary>
        public static void FillAltas(this AwardItem obj, out string iconAtlas, out string iconSpriteName,
            out string borderAtlas, out string borderSpriteName)
        {
            iconAtlas = string.Empty;
            iconSpriteName = string.Empty;
            borderAtlas = string.Empty;
            borderSpriteName = string.Empty;
            switch (obj.AwardType)
            {
                case EnumRewardType.CARD:
                    var card = CardsCfg.Get(obj.CfgId);
                    var model = CfgGenericity<HeroModelCfg>.Get(card.ModelId);
                    iconAtlas = model.headAtlas;
                    iconSpriteName = model.headSprite;
                    borderAtlas = "KuangAtlas";
                    borderSpriteName = string.Format("WuJiang{0}", card.Quality);
                    break;

                case EnumRewardType.PIECE:
                    var chip = CfgGenericity<EquipPieceCfg>.Get(obj.CfgId);
                    iconAtlas = chip.Icon;
                    iconSpriteName = chip.IconName;
                    borderAtlas = "KuangAtlas";
                    borderSpriteName = "ZhuangBei6";
                    break;

                case EnumRewardType.EQUIP:
                    var equip = CfgGenericity<EquipmentCfg>.Get(obj.CfgId);
                    iconAtlas = equip.Icon;
                    iconSpriteName = equip.IconName;
                    borderAtlas = "KuangAtlas";
                    borderSpriteName = string.Format("ZhuangBei{0}", equip.Quality);
                    break;

                case EnumRewardType.PROPERTY:
                    iconAtlas = "HuoBi";
                    iconSpriteName = ((RolePropertysType)obj.CfgId).GetMoneySpriteName();
                    borderAtlas = "KuangAtlas";
                    borderSpriteName = "ZhuangBei3";
                    break;
            }
        }
    }

}
