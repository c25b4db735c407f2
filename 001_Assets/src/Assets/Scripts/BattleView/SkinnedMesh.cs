/*
 * Plays baked vertex animations on a plain MeshFilter. Init fetches a shared SkinnedMeshContainer
 * from the SkinnedMeshOptimizer singleton and sets up the material. Play switches to a named clip
 * and loads its first frame, and Update turns elapsed clip time into a frame index and swaps the
 * mesh vertices. Frames are the ListVertices entries, spaced by the optimizer's SampleDuration,
 * and the clip's WrapMode decides how the index wraps. Pause and SetSpeed share _mOriSpeed so that
 * a resume restores the earlier speed.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.BattleView;

public class SkinnedMesh : MonoBehaviour
{
    private float _mAnimationTime;

    private string _mCurAnimationName = string.Empty;

    private bool _mPlaying;
    /// <summary>
    /// -1 means Update has written no frame yet, so its first pass always writes.
    /// </summary>
    private int _mLastIndex = -1;
    private MeshFilter _mMeshFilter;
    /// <summary>
    /// Speed restored when unpausing.
    /// </summary>
    private float _mOriSpeed;
    private bool _mPause;
    private float _mSpeed = 1.0f;

    public SkinnedMeshContainer MSkinnedMeshContainer { get; private set; }

    void Awake()
    {
        // Awake adds its own MeshFilter and MeshRenderer; Init then configures the renderer's
        // material.
        _mMeshFilter = gameObject.AddComponent<MeshFilter>();
        gameObject.AddComponent<MeshRenderer>();
    }

    public float GetDuration(string animationName)
    {
        // An unknown name gives 0 rather than throwing; this and IsAnimationExist need Init to
        // have set the container.
        if (MSkinnedMeshContainer.Animations.ContainsKey(animationName))
        {
            return MSkinnedMeshContainer.Animations[animationName].Duration;
        }

        return 0;
    }

    public void Init(string resource, Vector3 localScale)
    {
        // The container is shared per resource name. On null, Init returns early and Update then
        // logs an error every frame.
        MSkinnedMeshContainer = Singleton<SkinnedMeshOptimizer>.Instance.GetOptimizedSkinnedMesh(resource);
        if (MSkinnedMeshContainer == null)
        {
            Debug.LogError("mSkinnedMeshContainer is null. resource: " + resource);
            return;
        }

        // Mobile/Diffuse shader with shadows and light probes off, textured with the container's
        // main texture.
        gameObject.renderer.material.shader = Shader.Find("Mobile/Diffuse");
        gameObject.renderer.receiveShadows = false;
        gameObject.renderer.castShadows = false;
        gameObject.renderer.useLightProbes = false;
        gameObject.renderer.material.mainTexture = MSkinnedMeshContainer.mainTexture;
        gameObject.transform.localScale = localScale;
    }

    public bool IsAnimationExist(string animationName)
    {
        bool result = MSkinnedMeshContainer.Animations.ContainsKey(animationName);
        return result;
    }

    public void Pause(bool pause)
    {
        _mPause = pause;
        // Pausing stores the current speed and sets 0. SetSpeed leaves _mOriSpeed alone while
        // paused, so resuming restores the speed from before the pause, not one set during it.
        if (_mPause)
        {
            _mOriSpeed = _mSpeed;
            SetSpeed(0);
        }
        else
        {
            SetSpeed(_mOriSpeed);
        }
    }

    public void Play(string animationName)
    {
        if (IsAnimationExist(animationName))
        {
            if (_mCurAnimationName != animationName)
            {
                _mCurAnimationName = animationName;
            }
            // Playing any clip, even the current one, rewinds time and shows frame 0 at once.
            _mAnimationTime = 0.0f;
            _mMeshFilter.mesh.vertices = MSkinnedMeshContainer.Animations[animationName].ListVertices[0];
            _mMeshFilter.mesh.uv = MSkinnedMeshContainer.Uv;
            // Triangles and normals are shared by every clip, so they are set only while the mesh
            // has none; vertices and uv are written on every Play.
            if (_mMeshFilter.mesh.triangles.Length == 0)
            {
                _mMeshFilter.mesh.triangles = MSkinnedMeshContainer.Triangles;
            }
            if (_mMeshFilter.mesh.normals.Length == 0)
            {
                _mMeshFilter.mesh.normals = MSkinnedMeshContainer.Normals;
            }
            _mLastIndex = -1;
            _mPlaying = true;
        }
    }

    public void SetSpeed(float speed)
    {
        _mSpeed = speed;
        if (!_mPause)
        {
            _mOriSpeed = _mSpeed;
        }
    }

    public void Stop()
    {
        _mPlaying = false;
    }

    void Update()
    {
        if (MSkinnedMeshContainer == null)
        {
            Debug.LogError("SkinnedMesh Update fail.  MSkinnedMeshContainer == null");
            return;
        }
        if (MSkinnedMeshContainer.Animations == null)
        {
            Debug.LogError("SkinnedMesh Update fail.  MSkinnedMeshContainer.Animations == null");
            return;
        }
        AnimationContainer ac;
        // Before the first Play the clip name is empty, so this lookup fails and Update logs and
        // returns.
        if (!MSkinnedMeshContainer.Animations.TryGetValue(_mCurAnimationName, out ac))
        {
            Debug.LogError("SkinnedMesh Update fail.find animation fail.  " + _mCurAnimationName + ",  " + gameObject.name);
            return;
        }
        if (_mPlaying && _mCurAnimationName.Length != 0)
        {
            // Frame from elapsed time: SampleDuration 0.1 and time 0.35 give index 3.
            int index = (int)(_mAnimationTime / Singleton<SkinnedMeshOptimizer>.Instance.SampleDuration);

            AnimationContainer animationContainer = MSkinnedMeshContainer.Animations[_mCurAnimationName];

            if (animationContainer.WrapMode == WrapMode.Once || animationContainer.WrapMode == WrapMode.ClampForever)
            {
                // Once and ClampForever hold the last frame: with 10 frames, index 14 becomes 9.
                Assets.Scripts.Public.Utils.Clamp(ref index, 0, animationContainer.ListVertices.Count - 1);
            }
            else if (animationContainer.WrapMode == WrapMode.Loop || animationContainer.WrapMode == WrapMode.Default)
            {
                // Loop and Default wrap around: with 10 frames, index 14 becomes 4.
                index %= animationContainer.ListVertices.Count;
            }
            else if (animationContainer.WrapMode == WrapMode.PingPong)
            {
                int count = animationContainer.ListVertices.Count;
                // PingPong runs 0 to count-1 and back. With 4 frames the period is 6, index 7
                // gives 1, index 4 gives 6-4=2, and index 3 stays 3. A single frame gives period 1
                // and index 0.
                int period = count > 1 ? (count - 1) * 2 : 1;
                index %= period;
                if (index >= count)
                {
                    index = period - index;
                }
            }

            // Vertices are uploaded only when the index changes, so slow playback does not rewrite
            // the same frame.
            if (_mLastIndex != index)
            {
                _mMeshFilter.mesh.vertices = animationContainer.ListVertices[index];
            }

            // Time advances after sampling, so this frame shows the time before its delta; speed 0
            // freezes the clip.
            _mAnimationTime += Time.deltaTime * _mSpeed;
            _mLastIndex = index;
        }
    }
}

/// <summary>
/// Shared baked data for one resource. It holds clips keyed by name, the triangles, uv and normals
/// common to every clip's vertex frames, the texture Init applies, and two stored points,
/// NormalAttackBone and BeNormalAttackBone.
/// </summary>
public class SkinnedMeshContainer
{
    public Texture mainTexture;

    /// <summary>
    ///     脚本会把动画数据压缩成一个一个点的集合.应该是一帧一帧的动画数据.
    /// </summary>
    public Dictionary<string, AnimationContainer> Animations = new Dictionary<string, AnimationContainer>();

    public string Resource;

    /// <summary>
    ///     动画文件重用
    ///     面与顶点的关系
    /// </summary>
    public int[] Triangles;

    /// <summary>
    ///     uv影射 UV贴图坐标与3D也就是顶点坐标的一一对应关系
    /// </summary>
    public Vector2[] Uv;

    /// <summary>
    ///     法线
    ///     用于产生正向的面
    /// </summary>
    public Vector3[] Normals;

    /// <summary>
    /// 武将攻击骨骼
    /// </summary>
    public Vector3 NormalAttackBone;

    /// <summary>
    /// 被攻击武将受击骨骼
    /// </summary>
    public Vector3 BeNormalAttackBone;
}
