/*
 * Draws lobbed arrows that fly under gravity as camera-facing quads in one mesh, using the same
 * slot pool, pause handling and throttled Tick as the straight arrow renderer, but as a single
 * singleton instance. AddArrow gives each arrow a horizontal speed that covers the ground distance
 * to the target in 0.5 seconds, plus a fixed upward speed. Each update moves the arrow, orients it
 * along its velocity and reduces its vertical speed. An arrow is removed only when it drops below
 * height 1, with no hit effect. Init must precede AddArrow and Tick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.BattleView;

public class ArrowRendererGravity : Singleton<ArrowRendererGravity>
{
    private const float ARROW_LENGTH = 4;
    /// <summary>
    /// Half the width of each arrow quad.
    /// </summary>
    private const float ARROW_RADIUS = 0.5f;
    /// <summary>
    /// Time the horizontal part of the flight takes to reach the target; it does not decide when
    /// the arrow is removed.
    /// </summary>
    private const float FLY_DURATION = 0.5f;
    /// <summary>
    /// Downward acceleration in units per second squared, applied once per update scaled by the
    /// elapsed time.
    /// </summary>
    private const float GRAVITY = 40f;
    private const float TICK_DURATION = 0.05f;

    private const int TRIANGLE_PER_ARROW = 2;
    private const int VERTICES_PER_ARROW = 4;

    /// <summary>
    /// Upward speed every arrow starts with, whatever the distance.
    /// </summary>
    private const float VER_INIT_SPEED = 5f;

    private GameObject gameObject;
    private Camera mCamera;
    private float mLastTickTime;
    private Mesh mMesh;
    private bool mPause;
    private int[] triangles;
    private Vector2[] uv;
    private Vector3[] vertices;

    private readonly Dictionary<int, ArrowInfo> mDicArrowInfo = new Dictionary<int, ArrowInfo>();

    // index set of unused arrow
    private readonly HashSet<int> mSetUnusedArrow = new HashSet<int>();

    /// <summary>
    /// The target's height is ignored and only the horizontal offset sets the velocity. A target 20
    /// units away on the ground plane gives speedXZ = 20 / 0.5 = 40, so the arrow moves 40 units
    /// per second towards it plus 5 upward. A target straight above or below gives zero horizontal
    /// speed, so the arrow just rises and falls. When the pool is full the arrow is dropped.
    /// </summary>
    public void AddArrow(Vector3 position, Vector3 target, ArrowRendererMgr.ArrowColor clr)
    {
        int unusedIdx = getUnusedArrow();
        if (unusedIdx != -1)
        {
            // remove this idx from unused set
            mSetUnusedArrow.Remove(unusedIdx);

            var info = new ArrowInfo();
            mDicArrowInfo[unusedIdx] = info;
            info.SrcPosition = position;

            Vector3 direction = target - position;
            direction.y = 0;
            Vector3 normAxisXZ = direction.normalized;
            float speedXZ = direction.magnitude / FLY_DURATION;
            info.Velocity = normAxisXZ * speedXZ + Vector3.up * VER_INIT_SPEED;

            setuv(unusedIdx, clr);
        }
    }

    private void fillArrowVertices(int idx, Vector3 pos, Vector3 dir)
    {
        Vector3 a = pos - 2 * dir;
        Vector3 b = pos + 2 * dir;
        Vector3 zaxis = mCamera.transform.rotation * Vector3.forward;
        Vector3 norm = Vector3.Cross(zaxis, dir);
        norm.Normalize();
        vertices[idx * 4] = a - norm * ARROW_RADIUS;
        vertices[idx * 4 + 1] = a + norm * ARROW_RADIUS;
        vertices[idx * 4 + 2] = b + norm * ARROW_RADIUS;
        vertices[idx * 4 + 3] = b - norm * ARROW_RADIUS;
    }

    private int getUnusedArrow()
    {
        foreach (int idx in mSetUnusedArrow)
        {
            return idx;
        }

        return -1;
    }

    public void Init(int size)
    {
        // Unlike ArrowRenderer, this object is created at the scene root with a fixed name and
        // loads the material Materials/arrow4.
        gameObject = new GameObject("ArrowRenderer4");
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;
        // for rendering order(BattleCameraZ.cs): Layer 3DEffects -> Transparent Render Queue
        gameObject.layer = LayerMask.NameToLayer("3DEffects");

        mMesh = gameObject.AddComponent<MeshFilter>().mesh;
        var mr = gameObject.AddComponent<MeshRenderer>();
        var material = Resources.Load("Materials/arrow4") as Material;
        mr.material = material;

        mCamera = GameObject.Find("Main Camera").camera;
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

        mLastTickTime = Time.time;
    }

    public void Pause(bool pause)
    {
        mPause = pause;
    }

    public void Release()
    {
        mLastTickTime = 0;
        mDicArrowInfo.Clear();
        mSetUnusedArrow.Clear();

        GameObject.Destroy(gameObject);
    }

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

    public void Tick()
    {
        if (mPause)
        {
            mLastTickTime = Time.time;
            return;
        }

        float now = Time.time;
        float delta = now - mLastTickTime;
        // Same throttle as ArrowRenderer.Tick: the whole time since the last update is applied in
        // one step.
        if (delta >= TICK_DURATION)
        {
            update(delta);
            mLastTickTime = now;
        }
    }

    private void update(float deltaTime)
    {
        HashSet<int> removal = new HashSet<int>();
        foreach (KeyValuePair<int, ArrowInfo> kvp in mDicArrowInfo)
        {
            int idx = kvp.Key;
            ArrowInfo info = kvp.Value;

            // Position moves before the ground check, so an arrow that dips below height 1 is
            // removed at its new position without being drawn there.
            info.SrcPosition += deltaTime * info.Velocity;

            if (info.SrcPosition.y < 1)  // hit ground
            {
                removal.Add(idx);
            }
            else
            {
                // The quad is oriented along the velocity before gravity changes it, so it tilts
                // from nose-up to nose-down. With 0.05 second steps the vertical speed goes 5, 3,
                // 1, -1, so the arrow peaks after about three updates.
                fillArrowVertices(idx, info.SrcPosition, info.Velocity.normalized);
                info.Velocity.y -= GRAVITY * deltaTime;
            }
        }

        foreach (int idx in removal)
        {
            for (int i = 0; i < 4; i++)
            {
                // Zeroed vertices collapse the slot's quad so it draws nothing.
                vertices[idx * 4 + i] = Vector3.zero;
            }

            mDicArrowInfo.Remove(idx);
            // add this idx to unused set
            mSetUnusedArrow.Add(idx);
        }

        // update mesh
        mMesh.vertices = vertices;
        // The arrays are pushed to the mesh every update, after removals, and bounds are
        // recalculated for culling.
        mMesh.uv = uv;
        mMesh.triangles = triangles;
        mMesh.RecalculateBounds();
    }
}
