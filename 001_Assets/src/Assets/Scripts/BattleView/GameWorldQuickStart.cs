/*
 * Builds what pathfinding needs in the scene. It instantiates the ground prefab just below the
 * origin and reuses the first loaded GameServicesInitializerComponent object, or else creates a
 * "Game World" object with one. It then makes sure that object carries the navigation, grid, layer
 * mapping, path service and load balancer components. The ground object is returned, not the game
 * world.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    /// 快速造出寻路和加载地图的东西
    /// </summary>
    public class GameWorldQuickStart
    {
        /// <summary>
        /// 创建GameWorld于此处 所有要用到这个的地方都是这个地方在创建
        /// </summary>
        /// <returns></returns>
        public static GameObject CreateGameWorld()
        {
            var groundPrefab = Resources.Load("ground");
            var groundGo = Object.Instantiate(groundPrefab) as GameObject;
            var pos = Vector3.zero;
            pos.y = -0.51f;
            groundGo.transform.position = pos;
            GameObject gameWorldGo = null;
            // FindObjectsOfTypeAll also returns inactive objects, so an existing world is reused
            // rather than duplicated.
            var entityObj = Resources.FindObjectsOfTypeAll<Apex.Services.GameServicesInitializerComponent>();
            if (entityObj != null && entityObj.Length > 0)
            {
                gameWorldGo = entityObj[0].gameObject;
            }
            else
            {
                gameWorldGo = new GameObject("Game World");
                gameWorldGo.AddComponent<Apex.Services.GameServicesInitializerComponent>();

                Debug.Log("No game world found, creating one.");
            }

            View.AddComponentIfNotExist<Apex.Steering.NavigationSettingsComponent>(gameWorldGo);

            var gridComp = View.AddComponentIfNotExist<Apex.WorldGeometry.GridComponent>(gameWorldGo);
            // The grid visualizer is added only when a grid component was obtained.
            if (gridComp)
            {
                View.AddComponentIfNotExist<Apex.Debugging.GridVisualizer>(gameWorldGo);
            }

            var layerMappingComp = View.AddComponentIfNotExist<Apex.WorldGeometry.LayerMappingComponent>(gameWorldGo);

            View.AddComponentIfNotExist<Apex.PathFinding.PathServiceComponent>(gameWorldGo);

            View.AddComponentIfNotExist<Apex.LoadBalancing.LoadBalancerComponent>(gameWorldGo);

            //为组建设置变量
            layerMappingComp.terrainLayer = LayerMask.NameToLayer("Blocks");
            // Terrain and static obstacles share the Blocks layer, while units use Units.
            layerMappingComp.unitLayer = LayerMask.NameToLayer("Units");
            layerMappingComp.staticObstacleLayer = LayerMask.NameToLayer("Blocks");

            //先禁用再启用 让新加的组件刷新
            gameWorldGo.SetActive(false);
            gameWorldGo.SetActive(true);

            return groundGo;
        }
    }
}
