/*
 * Holds an icon sprite and an amount label; Init is virtual and empty, so it does nothing unless
 * overridden.
 */
namespace Assets.Scripts.Activities
{
    using GameServer.Proto.Commom;
    using global::cfg;

    public class RewardCell
    {
        private UISprite _icon;
        private UILabel _num;

        public virtual void Init(EnumRewardType type, int cfgId, int num)
        {
            
        }
    }
}
