/*
 * An action that, when played, adds the value cfg.PublicFun.Shiqi2Cd returns for the stored shiqi
 * to the ShiqiCdEfVal property of the army with the stored id. It then raises OnArmyShiqiChanged
 * with that id if there is a subscriber, and finishes at once.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.Action
{
    public class ActionShiqiChanged : Action
    {
        private int _mId;
        private int _mShiqi;
        public ActionShiqiChanged()
        {
        }

        public void Init(int id, int shiqi)
        {
            _mId = id;
            _mShiqi = shiqi;
        }

        public override void Play()
        {
            base.Play();
            Singleton<Battle>.Instance.GetArmy(_mId).addFixed(ArmyPropertyType.ShiqiCdEfVal, cfg.PublicFun.Shiqi2Cd(_mShiqi));

            if (BattleEvent.OnArmyShiqiChanged != null)
            {
                BattleEvent.OnArmyShiqiChanged(_mId);
            }
            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
