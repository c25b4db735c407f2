/*
 * Draws straight-flying arrows as camera-facing quads packed into one mesh per renderer; the
 * manager holds two renderers that differ only in the material and hit effect they load. Each
 * renderer owns a fixed pool of slots set up by Init. AddArrow takes a free slot and records the
 * arrow's start, velocity and remaining flight time. Tick advances the live arrows at most once
 * every 0.05 seconds, rewrites their vertices, and spawns a hit effect when an arrow's time runs
 * out, then returns the slot to the free set. Init must run before AddArrow or Tick, and after
 * Release a renderer needs Init again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;
using Assets.Scripts.Setting;


public class ArrowRendererMgr : Singleton<ArrowRendererMgr>
{
    /// <summary>
    /// Selects which half of the arrow texture a quad samples; see setuv.
    /// </summary>
    public enum ArrowColor
    {
        Blue = 0,
        Red,
    }

    private const int ArrowNum = 2;

    private readonly List<ArrowRenderer> _arrowRendererArray;

    /// <summary>
    /// The renderers are built eagerly, so GetArrowRenderer works before Init, but their meshes and
    /// slot pools exist only after Init runs.
    /// </summary>
    public ArrowRendererMgr()
    {
        
        _arrowRendererArray = new List<ArrowRenderer>(ArrowNum);
        for (int i = 0; i < ArrowNum; i++)
        {
            _arrowRendererArray.Add(new ArrowRenderer());
        }
    }

    public ArrowRenderer GetArrowRenderer(int idx)
    {
        // Out-of-range indexes, negatives included, fall back to renderer 0 instead of throwing;
        // GetArrowRenderer(5) returns the first renderer.
        if (idx < 0 || idx >= _arrowRendererArray.Count)
            idx = 0;

        return _arrowRendererArray[idx];
    }

    public void Init(int size)
    {
        for (int i = 0; i < _arrowRendererArray.Count; i++)
        {
            // Renderer i gets a two-digit, 1-based number: i = 0 yields "01", so it loads
            // "Bullet/01_00" as its material and "Hit/01_04" as its hit effect, and every renderer
            // gets bullet speed 120.
            string number = string.Format("{0:D2}", (i + 1));
            _arrowRendererArray[i].Init(
                size, 
                120, 
                "ArrowRenderer" + number,
                "Bullet/" + number + "_00",
                "Hit/" + number + "_04");
        }
    }

    public void Release()
    {
        foreach (ArrowRenderer renderer in _arrowRendererArray)
        {
            renderer.Release();
        }
    }

    public void Tick()
    {
        foreach (ArrowRenderer renderer in _arrowRendererArray)
        {
            renderer.Tick();
        }
    }

    public void Pause(bool pause)
    {
        foreach (ArrowRenderer renderer in _arrowRendererArray)
        {
            renderer.Pause(pause);
        }
    }
}

public class ArrowRenderer
{
    protected const string RootArrowRenderer = "Root_ArrowRenderer";

    private GameObject gameObject;
    private Camera mCamera;
    /// <summary>
    /// Time.time of the last applied update; the next update moves arrows by the whole time elapsed
    /// since then.
    /// </summary>
    private float mLastTickTime;
    private Mesh mMesh;
    private bool mPause;
    /// <summary>
    /// Parallel mesh buffers: slot i owns vertices and uvs 4i to 4i+3 and triangle entries 6i to
    /// 6i+5.
    /// </summary>
    private int[] triangles;
    private Vector2[] uv;
    private Vector3[] vertices;
    /// <summary>
    /// Speed in world units per second, also the divisor that turns distance into flight time in
    /// AddArrow.
    /// </summary>
    private int _bulletSpeed;

    private GameObject _bulletEffect;

    /// <summary>
    /// Live arrows keyed by slot index; AddArrow and update move an index between this dictionary
    /// and mSetUnusedArrow, so it is in one or the other.
    /// </summary>
    private readonly Dictionary<int, ArrowInfo> mDicArrowInfo = new Dictionary<int, ArrowInfo>();

    // index set of unused arrow
    private readonly HashSet<int> mSetUnusedArrow = new HashSet<int>();

    public ArrowRenderer()
    {
    }

    /// <summary>
    /// When every slot is in use, or before Init, the arrow is dropped silently. Flight time is
    /// distance over speed: from (0,0,0) to (0,0,60) at speed 120 the arrow lives 0.5 seconds. A
    /// zero-length path gives zero velocity and zero time, so the next update removes it and spawns
    /// its hit effect without ever drawing it.
    /// </summary>
    public void AddArrow(Vector3 src, Vector3 target, ArrowRendererMgr.ArrowColor clr)
    {
        int unusedIdx = getUnusedArrow();
        if (unusedIdx != -1)
        {
            // remove this idx from unused set
            mSetUnusedArrow.Remove(unusedIdx);

            var info = new ArrowInfo();
            mDicArrowInfo[unusedIdx] = info;
            info.SrcPosition = src;
            info.TargetPosition = target;
            Vector3 direction = target - src;
            Vector3 normalized = direction.normalized;
            info.Velocity = normalized * _bulletSpeed;
            info.Time = direction.magnitude / _bulletSpeed;

            // Only the uvs are written here; the slot's vertices stay at zero until the first
            // update moves the arrow, so a new arrow is invisible until then.
            setuv(unusedIdx, clr);
        }
    }

    /// <summary>
    /// Builds a quad 4 units long along dir, which must be unit length, and 1 unit wide, centred on
    /// pos. The width axis is the cross product of the camera's forward axis and dir, so it is
    /// perpendicular to both and the quad turns about its length to face the camera.
    /// </summary>
    private void fillArrowVertices(int idx, Vector3 pos, Vector3 dir)
    {
        Vector3 a = pos - 2 * dir;
        Vector3 b = pos + 2 * dir;
        Vector3 zaxis = mCamera.transform.rotation * Vector3.forward;
        Vector3 norm = Vector3.Cross(zaxis, dir);
        norm.Normalize();
        vertices[idx * 4] = a - norm * 0.5f;
        vertices[idx * 4 + 1] = a + norm * 0.5f;
        vertices[idx * 4 + 2] = b + norm * 0.5f;
        vertices[idx * 4 + 3] = b - norm * 0.5f;
    }

    /// <summary>
    /// Returns whichever index the HashSet enumerates first, so slot order is unspecified; -1 means
    /// no slot is free.
    /// </summary>
    private int getUnusedArrow()
    {
        foreach (int idx in mSetUnusedArrow)
        {
            return idx;
        }

        return -1;
    }

    /// <summary>
    /// size fixes the pool capacity until Release; the GameObject is parented under the object
    /// Utils.GetGameObject returns for Root_ArrowRenderer.
    /// </summary>
    public void Init(int size, int bulletSpeed, string gameObjName, 
        string arrowName, string hitName)
    {
        var _rootArrowRenderer = Utils.GetGameObject(RootArrowRenderer);
        _bulletEffect = Resources.Load(hitName) as GameObject;
        _bulletSpeed = bulletSpeed;


        gameObject = new GameObject(gameObjName);
        gameObject.transform.parent = _rootArrowRenderer.transform;
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;
        // for rendering order(BattleCameraZ.cs): Layer 3DEffects -> Transparent Render Queue
        gameObject.layer = LayerMask.NameToLayer("3DEffects");
        
        mMesh = gameObject.AddComponent<MeshFilter>().mesh;
        var mr = gameObject.AddComponent<MeshRenderer>();
        var material = Resources.Load(arrowName) as Material;
        mr.material = material;

        mCamera = GameObject.Find("Main Camera").camera;
        // Each slot is the two triangles (0,1,2) and (0,2,3) over its four vertices; slot 3, for
        // example, uses vertices 12 to 15 and triangle entries 18 to 23.
        triangles = new int[2 * size * 3];
        vertices = new Vector3[4 * size];
        uv = new Vector2[4 * size];
        for (int i = 0; i < size; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                vertices[i * 4 + j] = Vector3.zero;
            }

            triangles[i * 2 * 3] = i * 4;
            triangles[i * 2 * 3 + 1] = i * 4 + 1;
            triangles[i * 2 * 3 + 2] = i * 4 + 2;

            triangles[i * 2 * 3 + 3] = i * 4;
            triangles[i * 2 * 3 + 4] = i * 4 + 2;
            triangles[i * 2 * 3 + 5] = i * 4 + 3;

            mSetUnusedArrow.Add(i);
        }

        // Starting the clock here makes the first Tick measure elapsed time from Init.
        mLastTickTime = Time.time;
    }

    public void Pause(bool pause)
    {
        mPause = pause;
    }

    /// <summary>
    /// Emptying both collections leaves no free slots, so AddArrow does nothing until Init runs
    /// again; destroying the GameObject also destroys the hit effects parented to it.
    /// </summary>
    public void Release()
    {
        mLastTickTime = 0;
        mDicArrowInfo.Clear();
        mSetUnusedArrow.Clear();

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Red maps the quad to the left half of the texture (u 0 to 0.5) and Blue to the right half; v
    /// runs from 0 at the tail vertices to 1 at the head vertices set by fillArrowVertices.
    /// </summary>
    private void setuv(int idx, ArrowRendererMgr.ArrowColor clr)
    {
        if (clr == ArrowRendererMgr.ArrowColor.Red)
        {
            uv[idx * 4].Set(0, 0);
            uv[idx * 4 + 1].Set(0.5f, 0);
            uv[idx * 4 + 2].Set(0.5f, 1);
            uv[idx * 4 + 3].Set(0, 1);
        }
        else if (clr == ArrowRendererMgr.ArrowColor.Blue)
        {
            uv[idx * 4].Set(0.5f, 0);
            uv[idx * 4 + 1].Set(1, 0);
            uv[idx * 4 + 2].Set(1, 1);
            uv[idx * 4 + 3].Set(0.5f, 1);
        }
    }

    /// <summary>
    /// While paused the clock keeps being reset, so on resume the paused time is not applied as one
    /// large step. Otherwise an update runs only once 0.05 seconds have passed and uses the whole
    /// elapsed time, roughly every third frame at 60 frames per second.
    /// </summary>
    public void Tick()
    {
        if (mPause)
        {
            mLastTickTime = Time.time;
            return;
        }
        float now = Time.time;
        float delta = now - mLastTickTime;
        if (delta >= 0.05f)
        {
            update(delta);
            mLastTickTime = now;
        }
    }

    private void update(float deltaTime)
    {
        // Finished indices are gathered and removed after the loop because changing mDicArrowInfo
        // while enumerating it would throw.
        HashSet<int> removed = new HashSet<int>();
        foreach (KeyValuePair<int, ArrowInfo> kvp in mDicArrowInfo)
        {
            int idx = kvp.Key;
            ArrowInfo info = kvp.Value;

            info.Time -= deltaTime;
            // An arrow finishes once its remaining time goes negative, and it is not drawn at its
            // target on that update.
            if (info.Time < 0)
            {
                // arrow reach target
                if (!Singleton<Settings>.Instance.DisableHitEffects)
                {
                    // hit
                    var obj = GameObject.Instantiate(_bulletEffect) as GameObject;

                    // The effect is placed at the stored target, not at the arrow's last drawn
                    // position.
                    if (obj != null)
                    {
                        obj.transform.parent = gameObject.transform;
                        obj.transform.position = info.TargetPosition;
                        var pos = obj.transform.position;
                        pos.Set(obj.transform.position.x, obj.transform.position.y + 30f, obj.transform.position.z);

                        obj.SetActive(true);
                    }
                }

                removed.Add(idx);
            }
            else
            {
                // Moves the arrow by velocity times the whole elapsed time, then re-centres its
                // quad on the new position along its unit direction of travel.
                info.SrcPosition += deltaTime * info.Velocity;
                fillArrowVertices(idx, info.SrcPosition, info.Velocity.normalized);
            }
        }

        foreach (int idx in removed)
        {
            for (int i = 0; i < 4; i++)
            {
                // Zeroed vertices collapse the slot's triangles to a point at the origin, so
                // nothing is drawn for it.
                vertices[idx * 4 + i] = Vector3.zero;
            }

            mDicArrowInfo.Remove(idx);
            // add this idx to unused set
            mSetUnusedArrow.Add(idx);

        }

        // update mesh
        mMesh.vertices = vertices;
        // All three arrays are pushed every update, after removals, and bounds are recalculated so
        // culling covers the arrows' new positions.
        mMesh.uv = uv;
        mMesh.triangles = triangles;
        mMesh.RecalculateBounds();
    }
}
