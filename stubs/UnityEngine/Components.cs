// Stand-in for the Unity engine (not Unity itself): cameras, physics, rendering, audio and navigation kept as plain
// values that do nothing (no rendering, physics or audio here); animation plays a clip for its length (the clips and
// animation events a prefab's .layout names) and delivers its events; plus the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in Host.FindAll(typeof(Camera), false))
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
        public static Camera current { get { return main; } }
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public TransparencySortMode transparencySortMode;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // 简单的正交/透视投影 (视口 0..1)
        float Half(float z) { return orthographic ? orthographicSize : Math.Max(z, 1E-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Half(v.z);
            return new Vector3(0.5f + v.x / (h * aspect) * 0.5f, 0.5f + v.y / h * 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = Half(p.z);
            return transform.position + transform.rotation * new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
        public void Render() { }
    }

    public class Collider : Behaviour
    {
        /// <summary>
        /// In this stub the bounds are a zero-size box at the object's position, unlike Unity,
        /// which gives the collider's world-space extent.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// Never hits in this stub, unlike Unity, which tests the ray against this collider.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public class TerrainCollider : Collider { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        /// <summary>
        /// These first three Raycast overloads and both RaycastAll never hit in this stub, unlike
        /// Unity, which casts against the scene's colliders.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
        /// <summary>
        /// Ignores distance and reports the collider's position as the hit point, unlike Unity,
        /// which stops at distance and gives the point on the surface.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // 只有 Host.Touch 正在触碰的碰撞体会被射中（其层在 layerMask 里）
            hitInfo = default(RaycastHit);
            if (sTouched == null || (layerMask & (1 << sTouched.gameObject.layer)) == 0) return false;
            hitInfo.collider = sTouched;
            hitInfo.point = sTouched.transform.position;
            return true;
        }
        internal static Collider sTouched;
        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
    }

    public struct LayerMask
    {
        static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Hero", "3DEffects", "ActiveSkillEffects", "Blocks", "SceneCollider", "TITAN_UI", "Units" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(sNames, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < sNames.Length ? sNames[layer] : ""; }
        public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public class Renderer : Behaviour
    {
        Material mMat;
        Material[] mMats;
        public bool castShadows, receiveShadows, useLightProbes;
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Material material { get { return mMat ?? (mMat = new Material((Shader)null)); } set { mMat = value; } }
        public Material[] materials { get { return mMats ?? new[] { material }; } set { mMats = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) mesh.CopyFrom(sharedMesh); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        int[] mTris = new int[0];
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public Bounds bounds;
        public int[] triangles { get { return mTris; } set { mTris = value ?? new int[0]; } }
        public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; mTris = new int[0]; }
        /// <summary>
        /// Leaves normals as they are in this stub, unlike Unity, which recomputes them from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        internal void CopyFrom(Mesh m) { vertices = m.vertices; normals = m.normals; uv = m.uv; colors = m.colors; colors32 = m.colors32; mTris = m.mTris; bounds = m.bounds; }
        // 合并网格 (顶点按矩阵变换, 三角形下标平移)
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // mergeSubMeshes and subMeshIndex are ignored, and normals and colors are not combined
            // (the old arrays stay), unlike Unity, which carries them into the result.
            List<Vector3> vs = new List<Vector3>();
            List<Vector2> us = new List<Vector2>();
            List<int> tris = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int start = vs.Count;
                foreach (Vector3 v in c.mesh.vertices) vs.Add(useMatrices ? c.transform.MultiplyPoint3x4(v) : v);
                us.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : new Vector2[c.mesh.vertices.Length]);
                foreach (int i in c.mesh.mTris) tris.Add(i + start);
            }
            vertices = vs.ToArray();
            uv = us.ToArray();
            mTris = tris.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader in this stub, unlike Unity, which returns null for a name it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; mProps = new Dictionary<string, object>(source.mProps); }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { object v; return mProps.TryGetValue("_Color", out v) ? (Color)v : Color.white; } set { mProps["_Color"] = value; } }
        public void SetFloat(string name, float value) { mProps[name] = value; }
        public void SetInt(string name, int value) { mProps[name] = (float)value; }
        public int GetInt(string name) { object v; return mProps.TryGetValue(name, out v) && v is float ? (int)(float)v : 0; }
        public void SetTexture(string name, Texture value) { mProps[name] = value; }
        public Texture GetTexture(string name) { object v; return mProps.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() { return true; }
        public void Release() { }
    }

    // 动画剪辑：只有长度和动画事件（预制体的 .layout 写出，见 Resources.Preset）
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public float length;
        public AnimationEvent[] events { get { return mEvents.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }

        // 从 from 播到 to 秒：越过的事件按名调本物体上的脚本方法（布局写了脚本名时只调那个脚本）；返回是否播完
        internal bool Advance(GameObject go, float from, float to)
        {
            foreach (AnimationEvent e in mEvents)
                if (e.time > from && e.time <= to || e.time == 0f && from == 0f && to > 0f)
                {
                    bool any = false;
                    foreach (Component c in go.mComps.ToArray())
                        if (c is MonoBehaviour && !c.mDead && (e.mScript == null || c.GetType().Name == e.mScript || c.GetType().FullName == e.mScript)) any |= Host.Call((MonoBehaviour)c, e.functionName);
                    if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
                }
            return to >= length;
        }
    }

    public sealed class AnimationEvent
    {
        internal string mScript;
        public float time;
        public string functionName;
    }

    public class AnimationState
    {
        public string name;
        public float time, speed = 1f, length;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationClip clip;
    }

    // 播放的剪辑（Animation/Animator）：物体激活时播默认剪辑，帧循环按时间推进，播完为止，途中送出动画事件（Host.Frame）
    public abstract class Animated : Behaviour
    {
        internal bool mWasOn;
        internal AnimationClip mPlaying;
        internal float mTime;
        internal abstract AnimationClip Default { get; }
        internal virtual float DeltaTime { get { return Time.deltaTime; } }

        internal void Tick()
        {
            bool on = enabled && gameObject.activeInHierarchy;
            if (on && !mWasOn && Default != null) { mPlaying = Default; mTime = 0f; }
            mWasOn = on;
            if (!on || mPlaying == null) return;
            float from = mTime;
            mTime += DeltaTime;
            AnimationClip c = mPlaying;
            if (c.Advance(gameObject, from, mTime) && mPlaying == c) mPlaying = null;
        }
    }

    // 旧式动画：剪辑表（布局的 Animation=名:秒），playAutomatically 时激活即播 clip；游戏时间（timeScale 为 0 时停）
    public class Animation : Animated, IEnumerable
    {
        List<AnimationClip> mClips = new List<AnimationClip>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        internal override AnimationClip Default { get { return playAutomatically ? clip : null; } }
        public bool isPlaying { get { return mPlaying != null; } }
        /// <summary>
        /// Returns a fresh snapshot, so setting its time or speed changes no playback, unlike
        /// Unity's live AnimationState.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationClip c = mClips.Find(k => k.name == name);
                return c == null ? null : new AnimationState { name = name, clip = c, length = c.length, enabled = mPlaying == c, time = mPlaying == c ? mTime : 0f };
            }
        }
        public IEnumerator GetEnumerator() { return mClips.ConvertAll(c => this[c.name]).ToArray().GetEnumerator(); }
        public void AddClip(AnimationClip clip, string newName) { clip.name = newName; mClips.Add(clip); }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            AnimationClip c = mClips.Find(k => k.name == name);
            if (c == null) return false;
            mPlaying = c;
            mTime = 0f;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend in this stub, unlike Unity, which fades over fadeLength.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
        /// <summary>
        /// Neither queues nor plays the clip in this stub, unlike Unity, which plays it after the
        /// current one.
        /// </summary>
        public AnimationState PlayQueued(string name) { return this[name]; }
        public bool IsPlaying(string name) { return mPlaying != null && mPlaying.name == name; }
        public void Stop() { mPlaying = null; }
        public void Stop(string name) { if (IsPlaying(name)) mPlaying = null; }
        public void Sample() { }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    // 状态机动画：激活即播默认状态的剪辑（布局的 Animator=名:秒[:UnscaledTime]），updateMode 为 UnscaledTime 时不受 timeScale 影响
    public class Animator : Animated
    {
        internal AnimationClip mDefault;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        internal override AnimationClip Default { get { return mDefault; } }
        internal override float DeltaTime { get { return (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed; } }
        /// <summary>
        /// Only the default clip's name restarts playback here; other state names are ignored and
        /// layer and normalizedTime are unused, unlike Unity, which switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (mDefault != null && mDefault.name == stateName) { mPlaying = mDefault; mTime = 0f; }
        }
        public void SetFloat(string name, float value) { }
        public bool GetBool(string name) { return false; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Interpolates linearly and ignores the tangents in this stub, unlike Unity, which
        /// evaluates a curve shaped by them.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // 没有声音: 只记住状态
    public class AudioSource : Behaviour
    {
        bool mPlaying;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, time;
        public bool loop, playOnAwake = true;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get { return mPlaying && clip != null && enabled && gameObject.activeInHierarchy; } }
        public void Play() { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        /// <summary>
        /// Pause acts like Stop here and time never advances, unlike Unity, where a later Play
        /// resumes from the paused point.
        /// </summary>
        public void Pause() { mPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        bool mPlaying;
        public float startSize = 1f, duration = 5f, time;
        public bool loop = true;
        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = true; }
        public void Play(bool withChildren) { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public void Stop(bool withChildren) { mPlaying = false; }
        public void Pause(bool withChildren = true) { mPlaying = false; }
        public void Clear(bool withChildren = true) { }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which advances the particles by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
    }

    // 寻路不动: 目标记下, 路径不可达
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination, velocity;
        public float speed = 3.5f, radius = 0.5f, height = 2f;
        public NavMeshPath path = new NavMeshPath();
        public NavMeshPathStatus pathStatus { get { return path.status; } }
        public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
        /// <summary>
        /// Only records the target in this stub; the agent never moves, unlike Unity, which moves
        /// it along a path.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public bool CalculatePath(Vector3 target, NavMeshPath p) { p.status = NavMeshPathStatus.PathInvalid; return false; }
        public void Stop() { }
        public void Stop(bool stopUpdates) { }
        public void Resume() { }
    }

    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}

// 文件 import 了这些命名空间, 但没有用到其中的成员
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class NamespaceMarker { } }
