/*
 * Passes navigation failures from the Apex message bus to the logic army this view is bound to.
 * ArmyView3D.Init supplies the army through Init, and the component subscribes while enabled.
 */
using Assets.Scripts.Battle.BattleLogic;
using Apex.Messages;
using Apex.WorldGeometry;
using Apex.Debugging;
using Apex.Services;
using UnityEngine;

namespace Apex.Debugging
{
    [ApexComponent("Debugging")]
    public class ArmyView3DSteeringMonitor : ExtendedMonoBehaviour, IHandleMessage<UnitNavigationEventMessage>
    {
        private Army HostArmy;

        void IHandleMessage<UnitNavigationEventMessage>.Handle(UnitNavigationEventMessage message)
        {
            switch (message.eventCode)
            {
                // No route, a blocked destination, a decayed request or being stuck all lead to
                // ProcessStuck; other events are ignored.
                case UnitNavigationEventMessage.Event.StoppedNoRouteExists:
                case UnitNavigationEventMessage.Event.StoppedDestinationBlocked:
                case UnitNavigationEventMessage.Event.StoppedRequestDecayed:
                case UnitNavigationEventMessage.Event.Stuck:
                {
                    if (HostArmy != null)
                    {
                        HostArmy.ProcessStuck();
                    }
                }
                    break;
            }
        }

        protected override void OnStartAndEnable()
        {
            GameServices.messageBus.Subscribe<UnitNavigationEventMessage>(this);
        }

        /// <summary>
        /// Pairs with the subscription in OnStartAndEnable. Once ColliderRoot is deactivated
        /// (stopped or dead), this monitor stops receiving events.
        /// </summary>
        private void OnDisable()
        {
            GameServices.messageBus.Unsubscribe<UnitNavigationEventMessage>(this);
        }

        public void Init(Army hostArmy)
        {
            HostArmy = hostArmy;
        }
    }
}
