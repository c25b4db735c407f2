// Stand-in for the Apex Path / Apex Steering plug-in (asset store) as ArmyView3D* and GameWorldQuickStart use it:
// a flat walkable grid of 1-unit cells that cells can be blocked on, units that walk straight to their
// destination on the frame loop, the message bus, and the empty set-up components.
using System.Collections.Generic;
using UnityEngine;

namespace Apex
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ApexComponentAttribute : System.Attribute
    {
        public ApexComponentAttribute(string category) { }
    }

    // Start和每次重新启用时调用OnStartAndEnable
    public abstract class ExtendedMonoBehaviour : MonoBehaviour
    {
        bool _hasStarted;

        protected virtual void Start()
        {
            OnStartAndEnable();
            _hasStarted = true;
        }

        protected virtual void OnEnable()
        {
            if (_hasStarted) OnStartAndEnable();
        }

        protected virtual void OnStartAndEnable() { }
    }
}

namespace Apex.Messages
{
    public interface IHandleMessage<T>
    {
        void Handle(T message);
    }

    public class UnitNavigationEventMessage
    {
        public enum Event { None, WaypointReached, DestinationReached, StoppedNoRouteExists, StoppedDestinationBlocked, StoppedRequestDecayed, Stuck }

        public GameObject entity;
        public Event eventCode;
    }

    public class MessageBus
    {
        readonly Dictionary<System.Type, List<object>> _subscribers = new Dictionary<System.Type, List<object>>();

        public void Subscribe<T>(IHandleMessage<T> handler)
        {
            List<object> list;
            if (!_subscribers.TryGetValue(typeof(T), out list)) _subscribers[typeof(T)] = list = new List<object>();
            if (!list.Contains(handler)) list.Add(handler);
        }

        public void Unsubscribe<T>(IHandleMessage<T> handler)
        {
            List<object> list;
            if (_subscribers.TryGetValue(typeof(T), out list)) list.Remove(handler);
        }

        public void Post<T>(T message)
        {
            List<object> list;
            if (!_subscribers.TryGetValue(typeof(T), out list)) return;
            foreach (object h in list.ToArray()) ((IHandleMessage<T>)h).Handle(message);
        }
    }
}

namespace Apex.Services
{
    public static class GameServices
    {
        public static readonly Apex.Messages.MessageBus messageBus = new Apex.Messages.MessageBus();
    }

    public class GameServicesInitializerComponent : MonoBehaviour
    {
    }
}

namespace Apex.Units
{
    public class UnitComponent : MonoBehaviour
    {
        public float radius = 0.5f;
        public int attributes = 0;

        internal float speed = 1f;
        internal bool moving, waiting;
        internal Vector3 destination;

        // 直线走向目的地, 到达后发DestinationReached
        void Update()
        {
            // Blocked cells are never avoided here: the unit goes in a straight line even through
            // them, where Apex Path moves it along a computed path.
            if (!moving || waiting) return;
            Vector3 pos = transform.position;
            Vector3 d = destination - pos;
            float step = speed * Time.deltaTime;
            if (d.magnitude <= step)
            {
                transform.position = destination;
                moving = false;
                Apex.Messages.UnitNavigationEventMessage msg = new Apex.Messages.UnitNavigationEventMessage();
                msg.entity = gameObject;
                msg.eventCode = Apex.Messages.UnitNavigationEventMessage.Event.DestinationReached;
                Apex.Services.GameServices.messageBus.Post(msg);
                return;
            }
            transform.position = pos + d * (step / d.magnitude);
        }
    }

    public class UnitFacade
    {
        UnitComponent _unit;

        public void Initialize(GameObject unitObject)
        {
            UnitComponent[] comps = unitObject.GetComponents<UnitComponent>();
            _unit = comps.Length > 0 ? comps[0] : unitObject.AddComponent<UnitComponent>();
        }

        public void SetPreferredSpeed(float speed) { _unit.speed = speed; }

        /// <summary>
        /// The append flag is ignored, so each call replaces the destination; in Apex, append true
        /// adds the position as a further waypoint.
        /// </summary>
        public void MoveTo(Vector3 position, bool append)
        {
            _unit.destination = position;
            _unit.moving = true;
            _unit.waiting = false;
        }

        /// <summary>
        /// The seconds argument is ignored, so the unit waits until Resume; in Apex a given time
        /// ends the wait by itself, and null waits until resumed.
        /// </summary>
        public void Wait(float? seconds) { _unit.waiting = true; }

        public void Resume() { _unit.waiting = false; }

        public void Stop() { _unit.moving = false; }
    }
}

namespace Apex.WorldGeometry
{
    public class Cell
    {
        public Vector3 position;
        bool _blocked;

        /// <summary>
        /// Unit attributes are ignored and only the blocked flag counts, where Apex also checks the
        /// cell against the unit's attributes.
        /// </summary>
        public bool isWalkable(int attributes) { return !_blocked; }

        public void UpdateState(int blockedHeight, bool blocked) { _blocked = blocked; }
    }

    public interface IGrid
    {
        Cell GetCell(Vector3 position, bool adjustToBounds);
        Cell GetNearestWalkableCell(Vector3 position, Vector3 inRelationTo, bool requireWalkableFromPosition, int maxCellDistance, Apex.Units.UnitComponent unitProps);
    }

    public class GridManager
    {
        public static readonly GridManager instance = new GridManager();

        internal readonly List<GridComponent> grids = new List<GridComponent>();

        public IGrid GetGrid(Vector3 position)
        {
            // 战斗场景（美术资源）自带的 Apex 网格：场景里没有时补一个
            if (grids.Count == 0) new GameObject("Game World").AddComponent<GridComponent>();
            foreach (GridComponent g in grids) if (g != null && g.Contains(position)) return g;
            return null;
        }
    }

    // 以物体位置为中心的方形网格, 格子边长cellSize
    public class GridComponent : MonoBehaviour, IGrid
    {
        public int sizeX = 200;
        public int sizeZ = 200;
        public float cellSize = 1f;

        readonly Dictionary<long, Cell> _cells = new Dictionary<long, Cell>();

        void Awake() { GridManager.instance.grids.Add(this); }

        void OnDestroy() { GridManager.instance.grids.Remove(this); }

        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(p.x - c.x) <= sizeX * cellSize * 0.5f && System.Math.Abs(p.z - c.z) <= sizeZ * cellSize * 0.5f;
        }

        Cell At(int x, int z)
        {
            long key = ((long)x << 32) ^ (uint)z;
            Cell cell;
            if (!_cells.TryGetValue(key, out cell))
            {
                cell = new Cell();
                cell.position = new Vector3((x + 0.5f) * cellSize, transform.position.y, (z + 0.5f) * cellSize);
                _cells[key] = cell;
            }
            return cell;
        }

        int Index(float v) { return (int)System.Math.Floor(v / cellSize); }

        public Cell GetCell(Vector3 position, bool adjustToBounds)
        {
            if (!adjustToBounds && !Contains(position)) return null;
            return At(Index(position.x), Index(position.z));
        }

        // 由近及远一圈圈找可走的格子, 同圈里取离inRelationTo最近的
        public Cell GetNearestWalkableCell(Vector3 position, Vector3 inRelationTo, bool requireWalkableFromPosition, int maxCellDistance, Apex.Units.UnitComponent unitProps)
        {
            // requireWalkableFromPosition is ignored, so a walkable cell cut off from the position
            // can be returned, where Apex can require it to be reachable.
            int cx = Index(position.x), cz = Index(position.z);
            int attributes = unitProps != null ? unitProps.attributes : 0;
            for (int r = 0; r <= maxCellDistance; ++r)
            {
                Cell best = null;
                float bestDist = float.MaxValue;
                for (int x = cx - r; x <= cx + r; ++x)
                {
                    for (int z = cz - r; z <= cz + r; ++z)
                    {
                        if (System.Math.Max(System.Math.Abs(x - cx), System.Math.Abs(z - cz)) != r) continue;
                        Cell cell = At(x, z);
                        if (!cell.isWalkable(attributes)) continue;
                        float d = (cell.position - inRelationTo).sqrMagnitude;
                        if (d < bestDist)
                        {
                            bestDist = d;
                            best = cell;
                        }
                    }
                }
                if (best != null) return best;
            }
            return null;
        }
    }

    public class LayerMappingComponent : MonoBehaviour
    {
        public int terrainLayer;
        public int unitLayer;
        public int staticObstacleLayer;
    }
}

namespace Apex.Steering
{
    public class NavigationSettingsComponent : MonoBehaviour
    {
    }
}

namespace Apex.Debugging
{
    public class GridVisualizer : MonoBehaviour
    {
    }
}

namespace Apex.PathFinding
{
    public class PathServiceComponent : MonoBehaviour
    {
    }
}

namespace Apex.LoadBalancing
{
    public class LoadBalancerComponent : MonoBehaviour
    {
    }
}
