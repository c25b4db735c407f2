// Stand-in for the Unity engine (not Unity itself): cameras, physics, rendering, animation, audio and navigation kept
// as plain values that do nothing (no rendering, physics, audio or animation here), plus the attributes the scripts use.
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
                    if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Array.ConvertAll(Host.FindAll(typeof(Camera), false), o => (Camera)o); } }
        public int cullingMask = -1, eventMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public TransparencySortMode transparencySortMode;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
        public bool orthographic, useOcclusionCulling = true;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public Matrix4x4 worldToCameraMatrix { get { return transform.worldToLocalMatrix; } }
        public Matrix4x4 cameraToWorldMatrix { get { return transform.localToWorldMatrix; } }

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
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
        public void Render() { }
        public void ResetAspect() { }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public PhysicMaterial material, sharedMaterial;
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
    public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }
    public class CharacterController : Collider { public float radius = 0.5f, height = 2f; public Vector3 center; }
    public class PhysicMaterial : Object { }
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        public void AddForce(Vector3 force) { }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) { return new Collider[0]; }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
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
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public bool castShadows, receiveShadows, useLightProbes;
        public int sortingOrder, sortingLayerID, lightmapIndex = -1;
        public string sortingLayerName = "Default";
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Material material { get { return mMat ?? (mMat = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null)); } set { mMat = sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials.Length > 0 ? sharedMaterials : new[] { material }; } set { sharedMaterials = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
        public Bounds localBounds;
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) mesh.CopyFrom(sharedMesh); }
    }
    public class ParticleRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public void SetVertexCount(int count) { }
        public void SetPosition(int index, Vector3 position) { }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }
    public class TrailRenderer : Renderer { public float time = 5f, startWidth = 1f, endWidth = 1f; }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        List<int[]> mSubs = new List<int[]> { new int[0] };
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
        public Vector4[] tangents = new Vector4[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public Bounds bounds;
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get { return mSubs.Count; } set { while (mSubs.Count < value) mSubs.Add(new int[0]); if (value > 0 && value < mSubs.Count) mSubs.RemoveRange(value, mSubs.Count - value); } }
        public int[] triangles { get { return mSubs[0]; } set { mSubs[0] = value ?? new int[0]; } }
        public int[] GetTriangles(int sub) { return mSubs[sub]; }
        public void SetTriangles(int[] tris, int sub) { subMeshCount = Math.Max(subMeshCount, sub + 1); mSubs[sub] = tris; }
        public int[] GetIndices(int sub) { return mSubs[sub]; }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { vertices = normals = new Vector3[0]; uv = uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; mSubs = new List<int[]> { new int[0] }; }
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        public void MarkDynamic() { }
        internal void CopyFrom(Mesh m) { vertices = m.vertices; normals = m.normals; uv = m.uv; colors = m.colors; colors32 = m.colors32; mSubs = new List<int[]>(m.mSubs); bounds = m.bounds; }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> vs = new List<Vector3>();
            List<Vector2> us = new List<Vector2>();
            List<int> tris = new List<int>();
            List<int[]> subs = new List<int[]>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int start = vs.Count;
                foreach (Vector3 v in c.mesh.vertices) vs.Add(useMatrices ? c.transform.MultiplyPoint3x4(v) : v);
                us.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : new Vector2[c.mesh.vertices.Length]);
                int[] t = Array.ConvertAll(c.mesh.GetTriangles(Math.Min(c.subMeshIndex, c.mesh.subMeshCount - 1)), i => i + start);
                if (mergeSubMeshes) tris.AddRange(t); else subs.Add(t);
            }
            vertices = vs.ToArray();
            uv = us.ToArray();
            mSubs = mergeSubMeshes ? new List<int[]> { tris.ToArray() } : subs.Count > 0 ? subs : new List<int[]> { new int[0] };
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public class Shader : Object
    {
        public int renderQueue = 2000;
        public bool isSupported { get { return true; } }
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; mProps = new Dictionary<string, object>(source.mProps); }
        public Material(string contents) { }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public bool HasProperty(string name) { return true; }
        public void SetFloat(string name, float value) { mProps[name] = value; }
        public float GetFloat(string name) { object v; return mProps.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { mProps[name] = value; }
        public Color GetColor(string name) { object v; return mProps.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetVector(string name, Vector4 value) { mProps[name] = value; }
        public Vector4 GetVector(string name) { object v; return mProps.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { mProps[name] = value; }
        public Texture GetTexture(string name) { object v; return mProps.TryGetValue(name, out v) ? v as Texture : null; }
        public void SetTextureOffset(string name, Vector2 v) { if (name == "_MainTex") mainTextureOffset = v; }
        public void SetTextureScale(string name, Vector2 v) { if (name == "_MainTex") mainTextureScale = v; }
        public void SetMatrix(string name, Matrix4x4 m) { mProps[name] = m; }
        public void CopyPropertiesFromMaterial(Material m) { foreach (KeyValuePair<string, object> p in m.mProps) mProps[p.Key] = p.Value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
        public float mipMapBias;
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;
        public TextureFormat format = TextureFormat.RGBA32;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; mPixels = new Color[width * height]; }
        public Texture2D() : this(2, 2) { }
        public int mipmapCount { get { return 1; } }
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? mPixels[y * width + x] : Color.clear; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = c; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, mPixels, Math.Min(colors.Length, mPixels.Length)); }
        public Color32[] GetPixels32() { return Array.ConvertAll(mPixels, c => (Color32)c); }
        public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = w; height = h; mPixels = new Color[w * h]; return true; }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
        public void Compress(bool highQuality) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public void DiscardContents() { }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class AnimationClip : Object
    {
        public float length, frameRate = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1f, weight, length;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public void AddMixingTransform(Transform mix, bool recursive = true) { }
    }

    // 动画不播放: 只记住剪辑和状态
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true, animatePhysics;
        public WrapMode wrapMode;
        public AnimationCullingType cullingType;
        public bool isPlaying { get { return false; } }
        public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
        public int GetClipCount() { return mStates.Count; }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public void AddClip(AnimationClip c, string name)
        {
            RemoveClip(name);
            mStates.Add(new AnimationState { name = name, clip = c, length = c != null ? c.length : 0f, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string name) { mStates.RemoveAll(s => s.name == name); }
        public bool Play() { return clip != null; }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name) { return this[name] != null; }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { }
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { return this[name]; }
        public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { return this[name]; }
        public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) { }
        public bool IsPlaying(string name) { return false; }
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
        public float speed = 1f;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorCullingMode cullingMode;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) { }
        public void SetTrigger(string name) { mParams[name] = true; }
        public void ResetTrigger(string name) { mParams.Remove(name); }
        public void SetBool(string name, bool value) { mParams[name] = value; }
        public bool GetBool(string name) { object v; return mParams.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float value) { mParams[name] = value; }
        public float GetFloat(string name) { object v; return mParams.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInteger(string name, int value) { mParams[name] = value; }
        public int GetInteger(string name) { object v; return mParams.TryGetValue(name, out v) && v is int ? (int)v : 0; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length { get { return keys.Length; } }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[keys.Length - 1].value;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AudioClip : Object
    {
        public float length;
        public int samples, channels = 1, frequency = 44100;
        public bool isReadyToPlay { get { return true; } }
    }

    // 没有声音: 只记住状态
    public class AudioSource : Behaviour
    {
        bool mPlaying;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, time, panLevel = 1f, spatialBlend;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get { return mPlaying && clip != null && enabled && gameObject.activeInHierarchy; } }
        public void Play() { mPlaying = true; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { mPlaying = false; }
        public void Pause() { mPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        bool mPlaying;
        public float startSize = 1f, startSpeed = 5f, startLifetime = 5f, startDelay, startRotation, duration = 5f, playbackSpeed = 1f, time, emissionRate = 10f, gravityModifier;
        public Color startColor = Color.white;
        public bool loop = true, playOnAwake = true, enableEmission = true;
        public int maxParticles = 1000, particleCount;
        public ParticleSystemSimulationSpace simulationSpace;
        public bool isPlaying { get { return mPlaying; } }
        public bool isStopped { get { return !mPlaying; } }
        public bool isPaused { get { return false; } }
        public void Play() { mPlaying = true; }
        public void Play(bool withChildren) { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public void Stop(bool withChildren) { mPlaying = false; }
        public void Pause(bool withChildren = true) { mPlaying = false; }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) { return mPlaying; }
    }

    // 寻路不动: 目标记下, 路径不可达
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination, velocity, nextPosition;
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool updatePosition = true, updateRotation = true, autoBraking = true, autoRepath = true, isStopped;
        public int avoidancePriority = 50, walkableMask = -1;
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public NavMeshPath path = new NavMeshPath();
        public bool hasPath { get { return false; } }
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return true; } }
        public NavMeshPathStatus pathStatus { get { return path.status; } }
        public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public bool CalculatePath(Vector3 target, NavMeshPath p) { p.status = NavMeshPathStatus.PathInvalid; return false; }
        public bool SetPath(NavMeshPath p) { path = p; return true; }
        public void Stop() { isStopped = true; }
        public void Stop(bool stopUpdates) { isStopped = true; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { }
        public bool Warp(Vector3 p) { transform.position = p; return true; }
        public void Move(Vector3 offset) { transform.position += offset; }
    }

    public class NavMeshObstacle : Behaviour { public float radius = 0.5f, height = 2f; public bool carving; }

    public sealed class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; }
    }

    public struct NavMeshHit { public Vector3 position, normal; public float distance; public bool hit; }

    public static class NavMesh
    {
        public static bool CalculatePath(Vector3 source, Vector3 target, int passableMask, NavMeshPath path) { path.status = NavMeshPathStatus.PathInvalid; return false; }
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = source, hit = true }; return true; }
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public int cullingMask = -1;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount, antiAliasing, pixelLightCount;
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }
    public enum AnimatorCullingMode { AlwaysAnimate, BasedOnRenderers, CullCompletely }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, RGB565 = 4, ARGB4444, ARGB1555, Default }
    public enum LightType { Spot, Directional, Point, Area }
    public enum ParticleSystemSimulationSpace { Local, World }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}

// 文件 import 了这些命名空间, 但没有用到其中的成员
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class NamespaceMarker { } }
