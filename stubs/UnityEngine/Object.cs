// Stand-in for the Unity engine (not Unity itself): Object, GameObject, Component, Behaviour and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        internal bool mDead;
        internal int mId = ++sNextId;
        string mName = "";
        public HideFlags hideFlags;

        public virtual string name { get { return mName; } set { mName = value; } }
        internal Object Copy() { Object a = (Object)MemberwiseClone(); a.mId = ++sNextId; return a; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return mId; }
        public int GetInstanceID() { return mId; }
        public override bool Equals(object o) { return o == null ? mDead : o is Object && this == (Object)o; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDead; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Host.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Host.Clone(original);
            Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Host.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so both overloads destroy at once; Unity
        /// refuses to destroy an asset through DestroyImmediate unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity keeps the object alive through the next scene
        /// load instead of destroying it with the old scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComps = new List<Component>();
        internal bool mActive = true, mAsset, mPlaceholder;
        readonly Transform mTrans;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            mTrans = new Transform();
            mTrans.mGo = this;
            mComps.Add(mTrans);
            Host.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }

        public Transform transform { get { return mTrans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy { get { return !mDead && mActive && (mTrans.mParent == null ? !mAsset : mTrans.mParent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool was = activeInHierarchy;
            mActive = value;
            if (was != activeInHierarchy) Host.Activate(this, !was);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (q != null && GetComponent(q, false) == null) AddComponent(q);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGo = this;
            mComps.Add(c);
            Host.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(Host.TypeByName(className)); }

        internal Component GetComponent(Type type, bool fill)
        {
            foreach (Component c in mComps) if (type.IsInstanceOfType(c)) return c;
            // On a placeholder object, a missing non-abstract component type is added and
            // returned; Unity's GetComponent never adds a component and gives null when none is
            // found.
            if (fill && mPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
            return null;
        }
        public Component GetComponent(Type type) { return GetComponent(type, true); }
        public T GetComponent<T>() { return GetComponent(typeof(T), true) is T r ? r : default(T); }
        public Component GetComponent(string type)
        {
            foreach (Component c in mComps) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            // For placeholders the name is also resolved to a type, and the component is created
            // through the adding path above; Unity's GetComponent(string) never creates anything.
            Type t = mPlaceholder ? Host.TypeByName(type) : null;
            return t != null ? GetComponent(t, true) : null;
        }
        public Component[] GetComponents(Type type) { return mComps.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> l = new List<Component>();
            foreach (Transform t in Host.Tree(this))
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.mComps) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
        public Component GetComponentInChildren(Type type) { Component[] a = GetComponentsInChildren(type); return a.Length > 0 ? a[0] : null; }
        public T GetComponentInChildren<T>() { return GetComponentInChildren(typeof(T)) is T r ? r : default(T); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = mTrans; t != null; t = t.mParent) any |= Host.Send(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public static GameObject Find(string name) { return Host.Find(name); }
        public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// An unknown tag just yields an empty array here, whereas Unity throws when the tag is not
        /// defined in its tag settings.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject mGo;
        public GameObject gameObject { get { return mGo; } }
        public Transform transform { get { return mGo.transform; } }
        public override string name { get { return mGo != null ? mGo.name : base.name; } set { mGo.name = value; } }
        public string tag { get { return mGo.tag; } set { mGo.tag = value; } }

        public Component GetComponent(Type type) { return mGo.GetComponent(type); }
        public T GetComponent<T>() { return mGo.GetComponent<T>(); }
        public Component GetComponent(string type) { return mGo.GetComponent(type); }
        public Component[] GetComponents(Type type) { return mGo.GetComponents(type); }
        public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return mGo.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return mGo.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return mGo.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGo.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { mGo.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGo.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGo.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGo.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.SendMessageUpwards(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { mGo.SendMessageUpwards(methodName, null, options); }

        public Renderer renderer { get { return mGo.renderer; } }
        public Camera camera { get { return mGo.camera; } }
        public Collider collider { get { return mGo.collider; } }
        public Animation animation { get { return mGo.animation; } }
        public AudioSource audio { get { return mGo.audio; } }
        public ParticleSystem particleSystem { get { return mGo.particleSystem; } }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set { if (mEnabled != value) { mEnabled = value; Host.EnabledChanged(this); } }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mKids = new List<Transform>();
        Vector3 mPos, mScale = Vector3.one;
        Quaternion mRot = Quaternion.identity;

        public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
        public Quaternion localRotation { get { return mRot; } set { mRot = value; } }
        public Vector3 localScale { get { return mScale; } set { mScale = value; } }
        public Vector3 localEulerAngles { get { return mRot.eulerAngles; } set { mRot = Quaternion.Euler(value); } }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(mPos, mRot, mScale);
                return mParent == null ? m : mParent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public Vector3 position
        {
            get { return mParent == null ? mPos : mParent.localToWorldMatrix.MultiplyPoint3x4(mPos); }
            set { mPos = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? mRot : mParent.rotation * mRot; }
            set { mRot = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return mParent == null ? mScale : Vector3.Scale(mParent.lossyScale, mScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mKids.Count; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent) return;
            for (Transform a = p; a != null; a = a.mParent) if (a == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = mGo.activeInHierarchy;
            if (mParent != null) mParent.mKids.Remove(this);
            mParent = p;
            if (p != null) p.mKids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                mScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            if (was != mGo.activeInHierarchy) Host.Activate(mGo, !was);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform n = t.mKids.Find(k => k.name == part);
                if (n == null)
                {
                    // Under a placeholder, a missing path part is created as a blank child instead
                    // of failing; Unity's Transform.Find returns null for any missing part.
                    if (!t.mGo.mPlaceholder) return null;
                    n = t.AddBlank(part);
                }
                t = n;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public Transform GetChild(int index)
        {
            // A placeholder grows blank children named by their index until the index exists;
            // Unity throws for an out-of-range index instead of creating children.
            if (mGo.mPlaceholder) while (mKids.Count <= index) AddBlank(mKids.Count.ToString());
            return mKids[index];
        }
        internal Transform AddBlank(string name)
        {
            GameObject g = new GameObject(name);
            g.mPlaceholder = true;
            g.layer = mGo.layer;
            g.transform.SetParent(this, false);
            return g.transform;
        }
        public void DetachChildren() { foreach (Transform k in mKids.ToArray()) k.parent = null; }
        public IEnumerator GetEnumerator() { return mKids.ToArray().GetEnumerator(); }


        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) mRot = mRot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) mRot = mRot * q; else rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}
