/*
 * Draws flat floor tiles over backup-row grid slots, one quad per slot in a single mesh. A tile is
 * skipped when its slot index is in the list that GetArmysPosIdx fills, or when its row lies
 * beyond the row count GetArmysMaxRow returns. HideGrids and ShowGrids switch the tiles off and
 * on. While they are shown, Tick rebuilds them from current army data every 0.5 seconds; while
 * hidden, it does nothing. Init starts in the hidden state and must run first, with size at least
 * MaxBackupRow times MaxCol so every slot has room.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Battle;

namespace Assets.Scripts.Render {
    public class BackupPositionRenderer : Singleton<BackupPositionRenderer> {

        private GameObject _gameObject;
        private Mesh _mMesh;
        /// <summary>
        /// Half the tile's side length, derived in Init from the army spacing.
        /// </summary>
        private float _mRadius;
        private bool _hide;

        /// <summary>
        /// Time.time of the last rebuild; kept current while hidden, so Tick does not rebuild again
        /// right after ShowGrids.
        /// </summary>
        private float _mLastTickTime;

        private const int TrianglePerShadow = 2;
        private const int VerticesPerShadow = 4;
        private int[] _triangles;
        private Vector2[] _uv;
        private Vector3[] _vertices;
        
        /// <summary>
        /// Clears the mesh immediately; Tick then stops rebuilding until ShowGrids is called.
        /// </summary>
        public void HideGrids() {
            _hide = true;
            ClearSceneGrids();
        }

        /// <summary>
        /// Rebuilds at once instead of waiting for the next 0.5 second Tick.
        /// </summary>
        public void ShowGrids() {
            _hide = false;
            UpdateOnce();
        }

        /// <summary>
        /// A square of side 2 * _mRadius centred on pos and raised 0.15 above it; UpdateSceneGrids
        /// passes y = 0.1, so tiles sit at height 0.25.
        /// </summary>
        void FillShadowVertices(int idx, Vector3 pos) {
            _vertices[idx * 4] = pos + new Vector3(-_mRadius, 0.15f, -_mRadius);
            _vertices[idx * 4 + 1] = pos + new Vector3(_mRadius, 0.15f, -_mRadius);
            _vertices[idx * 4 + 2] = pos + new Vector3(_mRadius, 0.15f, _mRadius);
            _vertices[idx * 4 + 3] = pos + new Vector3(-_mRadius, 0.15f, _mRadius);
        }

        private void ClearShadowVertices(int idx) {
            _vertices[idx * 4] = Vector3.zero;
            _vertices[idx * 4 + 1] = Vector3.zero;
            _vertices[idx * 4 + 2] = Vector3.zero;
            _vertices[idx * 4 + 3] = Vector3.zero;
        }

        public void Init(float scale, int size) {
            _hide = true;

            _gameObject = new GameObject("BackupPositionRenderer");
            _gameObject.transform.position = Vector3.zero;
            _gameObject.transform.rotation = Quaternion.identity;
        
            _mMesh = _gameObject.AddComponent<MeshFilter>().mesh;
            var mr = _gameObject.AddComponent<MeshRenderer>();
            var material = Resources.Load("Materials/floorGrid") as Material;
            mr.material = material;
            // If slot centres are ArmysInterval apart, scale 0.9 with an interval of 10 gives
            // radius 4.5, so each 9-unit tile leaves a 1-unit gap to its neighbours.
            _mRadius = scale * ArmyUtils.Instance.ArmysInterval / 2;
            _triangles = new int[TrianglePerShadow * size * 3];
            _vertices = new Vector3[VerticesPerShadow * size];
            _uv = new Vector2[VerticesPerShadow * size];
            for (int i = 0; i < size; ++i) {
                for (int j = 0; j < VerticesPerShadow; ++j) {
                    _vertices[i * VerticesPerShadow + j] = Vector3.zero;
                }

                // The triangles (0,2,1) and (0,3,2) run clockwise when seen from above, so under
                // Unity's winding rule the tiles face upward.
                _triangles[i * TrianglePerShadow * 3] = i * VerticesPerShadow;
                _triangles[i * TrianglePerShadow * 3 + 1] = i * VerticesPerShadow + 2;
                _triangles[i * TrianglePerShadow * 3 + 2] = i * VerticesPerShadow + 1;

                _triangles[i * TrianglePerShadow * 3 + 3] = i * VerticesPerShadow;
                _triangles[i * TrianglePerShadow * 3 + 4] = i * VerticesPerShadow + 3;
                _triangles[i * TrianglePerShadow * 3 + 5] = i * VerticesPerShadow + 2;

                _uv[i * VerticesPerShadow + 0].Set(0, 0);
                _uv[i * VerticesPerShadow + 1].Set(1, 0);
                _uv[i * VerticesPerShadow + 2].Set(1, 1);
                _uv[i * VerticesPerShadow + 3].Set(0, 1);
            }
        }

        public void Release() {
            GameObject.Destroy(_gameObject);
        }

        /// <summary>
        /// Recomputes the slot vertices and pushes all three arrays to the mesh; ShowGrids and Tick
        /// both rebuild through here.
        /// </summary>
        void UpdateOnce() {
            UpdateSceneGrids();
            _mMesh.vertices = _vertices;
            _mMesh.uv = _uv;
            _mMesh.triangles = _triangles;
            _mMesh.RecalculateBounds();
        }

        public void Tick() {
            
            if (_hide) {
                _mLastTickTime = Time.time;
                return;
            }

            float now = Time.time;
            float delta = Time.time - _mLastTickTime;

            // Rebuilds at most once every 0.5 seconds.
            if (delta >= 0.5f) {
                _mLastTickTime = now;
                UpdateOnce();
            }
        }

        void UpdateSceneGrids() {
            SVector2 corner = ArmyUtils.Instance.LeftBottomPos;
            // the attacker realy exist
            List<int> atkIdxes = new List<int>(Battle.Battle.Instance.GetAttackerArmies().Count);
            float xInterval = ArmyUtils.Instance.ArmysInterval;
            float hInterval = ArmyUtils.Instance.ArmysInterval;
            PublicFunExt.GetArmysPosIdx(corner, atkIdxes, xInterval, hInterval);
            // the most row for current attacker
            int idxMostRow = PublicFunExt.GetArmysMaxRow(corner, hInterval);

            int maxCol = ArmyUtils.Instance.MaxCol;
            int maxBackupRow = ArmyUtils.Instance.MaxBackupRow;
            float interval = ArmyUtils.Instance.ArmysInterval;

            for (int i = 0; i < maxBackupRow; ++i) {
                for (int j = 0; j < maxCol; ++j) {
                    // Grid indices passed to PublicFunExt are 1-based while mesh slots are
                    // 0-based: with maxCol 5, row 1 column 2 is grid index 8 and mesh slot 7.
                    int idx = i * maxCol + j + 1;
                    // occupied being true means the tile is drawn; it turns false when the grid
                    // index appears in atkIdxes.
                    bool occupied = true;
                    for (int iAtk = 0; iAtk < atkIdxes.Count; ++iAtk) {
                        if (idx == atkIdxes[iAtk]) {
                            occupied = false;
                            break;
                        }
                    }

                    // Rows are compared 1-based: an idxMostRow of 2 keeps rows 0 and 1 and clears
                    // the rest, and an idxMostRow of 0 or less clears every tile.
                    if (i + 1 > idxMostRow) {
                        occupied = false;
                    }

                    int shadowIdx = i * maxCol + j;
                    if (occupied) {
                        SVector2 pos = PublicFunExt.GetIdxFromWorldCoordinates(idx, corner, interval, interval);
                        FillShadowVertices(shadowIdx, new Vector3(pos.x, 0.1f, pos.y));
                    }
                    else {
                        ClearShadowVertices(shadowIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Zeroes every backup slot and pushes the mesh at once, without changing the hide flag.
        /// </summary>
        public void ClearSceneGrids() {
            int maxBackupRow = ArmyUtils.Instance.MaxBackupRow;
            int maxCol = ArmyUtils.Instance.MaxCol;
            for (int i = 0; i < maxBackupRow; ++i) {
                for (int j = 0; j < maxCol; ++j) {
                    int idx = i * maxCol + j;
                    ClearShadowVertices(idx);
                }
            }

            _mMesh.vertices = _vertices;
            _mMesh.uv = _uv;
            _mMesh.triangles = _triangles;
            _mMesh.RecalculateBounds();
        }
    }
}
