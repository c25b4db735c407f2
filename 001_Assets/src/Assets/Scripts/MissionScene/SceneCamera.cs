/*
 * Pans the main camera across the battlefield when the player drags on the object named Terrain.
 * Reset swaps that object's TerrainCollider for a wide flat BoxCollider so NGUI events reach it,
 * then subscribes to its press, drag and click events. A press records the touched point on the y
 * = 0 ground plane and pauses BattleFieldCamera's auto move. Each drag and the release shift the
 * camera by the opposite of how far that point has moved, clamp x and z into ClampRect and raise
 * OnBattleFieldCameraPositionChanged. A click resumes auto move.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour
{
    private Vector3 mDragPosStart;

    private Camera _mainCamera;

    /// <summary>
    /// x covers -100 to 110 and z covers -235 to 235, since xMax is x plus width and yMax is y plus
    /// height.
    /// </summary>
    public Rect ClampRect = new Rect(-100,-235,210,470);
    private Vector3 GetLastTouchedWorldPos()
    {
        Ray ray = _mainCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        Plane plane = new Plane(Vector3.right, Vector3.forward, Vector3.left);  // x-z plane at y = 0.0f

        float enter = 0;
        Vector3 point = Vector3.zero;
        // When the ray misses the plane, the world origin is returned.
        if (plane.Raycast(ray, out enter))
            point = ray.origin + ray.direction * enter;

        return point;
    }

    /// <summary>
    /// clamping the camera in ClampRect to avoid seeing the background
    /// </summary>
    private Vector3 Clamp(Vector3 pos)
    {
        // Only positions outside the rectangle are adjusted; for example (150, y, 0) becomes (110,
        // y, 0), with y left as it is.
        if (!ClampRect.Contains(new Vector2(pos.x, pos.z)))
        {
            Assets.Scripts.Public.Utils.Clamp<float>(ref pos.x, ClampRect.xMin, ClampRect.xMax);
            Assets.Scripts.Public.Utils.Clamp<float>(ref pos.z, ClampRect.yMin, ClampRect.yMax);
        }
        return pos;
    }

    void OnClick(GameObject go)
    {
        Singleton<BattleFieldCamera>.Instance.PauseAutoMove(false);
    }

    void OnDragScene(GameObject go, Vector2 delta)
    {
        if (_mainCamera != null)
        {
            Vector3 curPos = GetLastTouchedWorldPos();
            Transform cameraTransform = _mainCamera.transform;
            // Moving the camera back by the shift keeps the point first pressed under the finger,
            // so mDragPosStart stays fixed for the whole drag.
            cameraTransform.position -= curPos - mDragPosStart;
            cameraTransform.position = Clamp(cameraTransform.position);
            if (Assets.Scripts.BattleView.BattleEvent.OnBattleFieldCameraPositionChanged != null)
            {
                Assets.Scripts.BattleView.BattleEvent.OnBattleFieldCameraPositionChanged();
            }
        }
    }

    void OnPressScene(GameObject go, bool isPress)
    {
        if (_mainCamera != null)
        {
            Vector3 curPos = GetLastTouchedWorldPos();
            if (isPress)
            {
                mDragPosStart = curPos;
                Singleton< BattleFieldCamera>.Instance.PauseAutoMove(true);
            }
            else
            {
                Transform cameraTransform = _mainCamera.transform;
                cameraTransform.position -= curPos - mDragPosStart;
                cameraTransform.position = Clamp(cameraTransform.position);
                if (Assets.Scripts.BattleView.BattleEvent.OnBattleFieldCameraPositionChanged != null)
                {
                    Assets.Scripts.BattleView.BattleEvent.OnBattleFieldCameraPositionChanged();
                }
                // Cleared so the next gesture starts from a fresh press point.
                mDragPosStart = Vector3.zero;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        _mainCamera = GameObject.Find("Main Camera").camera;

        GameObject terrain = GameObject.Find("Terrain");
        TerrainCollider terrainCollider = terrain.GetComponent<TerrainCollider>();
        if (terrainCollider != null)
            terrainCollider.enabled = false;

        if (terrain.GetComponent<BoxCollider>() == null)
            terrain.AddComponent<BoxCollider>();

        BoxCollider bc = terrain.GetComponent<BoxCollider>();
        //大致上能容纳所有摆放的建筑,方便后续调整
        bc.size = new Vector3(2560f,0f,2560f);
        bc.center = new Vector3(0f,0f,0f);

        UIEventListener listener = UIEventListener.Get(terrain);
        listener.onDrag += OnDragScene;
        listener.onPress += OnPressScene;
        listener.onClick += OnClick;
    }

    public void EnableGenericEventHandler(bool enable)
    {
        GameObject terrain = GameObject.Find("Terrain");
        if (enable)
        {
            // As NGUI's generic event handler, the terrain also receives UI events that were not
            // aimed at it.
            UICamera.genericEventHandler = terrain;
        }
        else
        {
            UICamera.genericEventHandler = null;
        }
    }

    void OnDestroy()
    {
        GameObject terrain = GameObject.Find("Terrain");
        if (terrain != null)
        {
            UIEventListener listener = UIEventListener.Get(terrain);
            listener.onDrag -= OnDragScene;
            listener.onPress -= OnPressScene;
            listener.onClick -= OnClick;
        }
    }

    public delegate void VoidDelegate();
}
