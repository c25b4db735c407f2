/*
 * Draws a ground shadow quad under each registered movable, packing all shadows into one mesh with
 * a fixed pool of slots. AddShadow and RemoveShadow assign and free slots, and position-change
 * events mark movables as dirty. Tick first clears freed slots, then rewrites only the dirty
 * shadows, then pushes the mesh. When shadows are disabled in Settings, adding, removing and
 * ticking do nothing. Init subscribes to the position event and Release unsubscribes, so the two
 * calls must be paired.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.BattleView;
using Assets.Scripts.Setting;




    public class ShadowRenderer : Singleton<ShadowRenderer> {
        /// <summary>
        /// A movable's slot index and the half-size of its quad.
        /// </summary>
        private class ShadowInfo
        {
            public int Index;
            public float Scale;
        }

        private GameObject gameObject;
        private Mesh mMesh;
        private const int TRIANGLE_PER_SHADOW = 2;
        private const int VERTICES_PER_SHADOW = 4;
        private int[] triangles;
        private Vector2[] uv;
        private Vector3[] vertices;
        private readonly Dictionary<IMovable, ShadowInfo> mDicMovableIndex = new Dictionary<IMovable, ShadowInfo>();
        /// <summary>
        /// Movables whose shadow is redrawn on the next Tick; this set may hold movables without a
        /// shadow, and Tick skips those.
        /// </summary>
        private readonly HashSet<IMovable> mSetPositionChanged = new HashSet<IMovable>();
        /// <summary>
        /// Slots freed since the last Tick whose vertices still need zeroing.
        /// </summary>
        private readonly HashSet<int> mSetRemoved = new HashSet<int>();
        // index set of unused shadows
        private readonly HashSet<int> mSetUnusedIndex = new HashSet<int>();

        /// <summary>
        /// The new shadow is marked dirty, so the next Tick draws it even if the movable never
        /// reports a move; when no slot is free, the movable gets no shadow.
        /// </summary>
        public void AddShadow(IMovable movable, float scale)
        {
            if (Singleton<Settings>.Instance.DisableShadow)
                return;

            int unusedIdx = GetUnusedIndex();
            if (unusedIdx != -1)
            {
                // remove this idx from unused set
                mSetUnusedIndex.Remove(unusedIdx);

                mDicMovableIndex[movable] = new ShadowInfo() {Index = unusedIdx, Scale = scale};
                mSetPositionChanged.Add(movable); 
            }
        }

        /// <summary>
        /// scale is the half side: a scale of 1 gives a 2 by 2 square centred on pos and raised
        /// 0.15 above it.
        /// </summary>
        void FillShadowVertices(int idx, Vector3 pos, float scale)
        {
            this.vertices[idx*VERTICES_PER_SHADOW] = pos + new Vector3(-scale, .15f, -scale);
            this.vertices[idx*VERTICES_PER_SHADOW + 1] = pos + new Vector3(scale, .15f, -scale);
            this.vertices[idx*VERTICES_PER_SHADOW + 2] = pos + new Vector3(scale, .15f, scale);
            this.vertices[idx*VERTICES_PER_SHADOW + 3] = pos + new Vector3(-scale, .15f, scale);
        }

        /// <summary>
        /// Returns the first index the HashSet enumerates, or -1 when no slot is free.
        /// </summary>
        private int GetUnusedIndex()
        {
            foreach (var item in mSetUnusedIndex)
            {
                return item;
            }
            return -1;
        }

        public void Init(int size)
        {
            // Position events are collected only between Init and Release.
            MovaleEvent.OnPositionChanged += OnPositionChanged;

            this.gameObject = new GameObject("ShadowRenderer");
            this.gameObject.transform.position = Vector3.zero;
            this.gameObject.transform.rotation = Quaternion.identity;
            this.mMesh = this.gameObject.AddComponent<MeshFilter>().mesh;
            var mr = this.gameObject.AddComponent<MeshRenderer>();
            var material = Resources.Load("Materials/shadow") as Material;
            mr.material = material;
            this.triangles = new int[TRIANGLE_PER_SHADOW * size * 3];
            this.vertices = new Vector3[VERTICES_PER_SHADOW * size];
            this.uv = new Vector2[VERTICES_PER_SHADOW * size];
            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < VERTICES_PER_SHADOW; ++j)
                {
                    this.vertices[i * VERTICES_PER_SHADOW + j] = Vector3.zero;
                }
                // The triangles (0,2,1) and (0,3,2) run clockwise when seen from above, so the
                // quads face up.
                this.triangles[i*TRIANGLE_PER_SHADOW*3] = i*VERTICES_PER_SHADOW;
                this.triangles[i*TRIANGLE_PER_SHADOW*3 + 1] = i*VERTICES_PER_SHADOW + 2;
                this.triangles[i*TRIANGLE_PER_SHADOW*3 + 2] = i*VERTICES_PER_SHADOW + 1;

                this.triangles[i * TRIANGLE_PER_SHADOW*3 + 3] = i*VERTICES_PER_SHADOW;
                this.triangles[i * TRIANGLE_PER_SHADOW*3 + 4] = i*VERTICES_PER_SHADOW + 3;
                this.triangles[i*TRIANGLE_PER_SHADOW*3 + 5] = i*VERTICES_PER_SHADOW + 2;

                this.uv[i*VERTICES_PER_SHADOW].Set(0, 0);
                this.uv[i*VERTICES_PER_SHADOW + 1].Set(1, 0);
                this.uv[i*VERTICES_PER_SHADOW + 2].Set(1, 1);
                this.uv[i*VERTICES_PER_SHADOW + 3].Set(0, 1);

                this.mSetUnusedIndex.Add(i);
            }
        }

        /// <summary>
        /// Only records the movable and leaves the vertex work to Tick, so many moves within one
        /// frame cost a single rewrite.
        /// </summary>
        private void OnPositionChanged(IMovable movable)
        {
            this.mSetPositionChanged.Add(movable);
        }

        public void Release()
        {
            MovaleEvent.OnPositionChanged -= OnPositionChanged;

            this.mDicMovableIndex.Clear();
            this.mSetUnusedIndex.Clear();
            this.mSetPositionChanged.Clear();
            this.mSetRemoved.Clear();

            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// The slot returns to the free pool at once, but its vertices are zeroed only at the next
        /// Tick, through mSetRemoved; a movable with no shadow is ignored.
        /// </summary>
        public void RemoveShadow(IMovable movable)
        {
            if (Singleton<Settings>.Instance.DisableShadow)
                return;

            this.mSetPositionChanged.Remove(movable);

            if (this.mDicMovableIndex.ContainsKey(movable))
            {
                int idx = this.mDicMovableIndex[movable].Index;
                // add this idx to unused set
                this.mSetUnusedIndex.Add(idx);

                this.mDicMovableIndex.Remove(movable);
                this.mSetRemoved.Add(idx);
            }
        }

        public void Tick()
        {
            if (Singleton<Settings>.Instance.DisableShadow)
                return;

            // Removed slots are cleared before dirty shadows are written, so a slot that is freed
            // and handed to a new movable in the same frame shows the new movable instead of being
            // wiped.
            foreach (int idx in this.mSetRemoved)
            {
                for (int i = 0; i < VERTICES_PER_SHADOW; i++)
                {
                    this.vertices[idx * VERTICES_PER_SHADOW + i] = Vector3.zero;
                }
            }
            this.mSetRemoved.Clear();

            foreach (IMovable movable in this.mSetPositionChanged)
            {
                if (this.mDicMovableIndex.ContainsKey(movable))
                {
                    ShadowInfo info = this.mDicMovableIndex[movable];
                    Vector3 pos = movable.Position;
                    this.FillShadowVertices(info.Index, pos, info.Scale);
                }
            }
            this.mSetPositionChanged.Clear();
            // The mesh is pushed on every Tick while shadows are enabled, even when nothing
            // changed.
            this.mMesh.vertices = this.vertices;
            this.mMesh.uv = this.uv;
            this.mMesh.triangles = this.triangles;
            this.mMesh.RecalculateBounds();
        }
    }
