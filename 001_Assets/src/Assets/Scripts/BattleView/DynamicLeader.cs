/*
 * Draws a flat ribbon along a world-space path as this object's mesh, giving the final stretch of
 * at least _headLength its own quad and texture range. DrawLine stores the path and fetches the
 * MeshFilter's mesh. RebuildMesh trims the path into PathSections, each with a horizontal width
 * direction, and BuildMesh turns each section into two vertices with UVs and triangles. Clear uses
 * the mesh that DrawLine fetched, so DrawLine must run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    [RequireComponent(typeof (MeshRenderer))]
    [RequireComponent(typeof (MeshFilter))]
    public class DynamicLeader : MonoBehaviour
    {
        private Mesh _mesh;

        /// <summary>
        /// Path in world coordinates; BuildMesh converts each vertex to local space.
        /// </summary>
        public Vector3[] _path;
        /// <summary>
        /// When set, u runs across the ribbon and v along the path; otherwise the two are swapped.
        /// </summary>
        public bool _swapUV;
        /// <summary>
        /// Minimum length of the final quad. Path points closer than this to the end are dropped.
        /// </summary>
        public float _headLength = 2;
        /// <summary>
        /// Along-path texture coordinate where the head quad starts; the head spans from here to 1.
        /// </summary>
        public float _headU = 0.5f;

        public float _width = 2;

        private void BuildMesh(List<PathSection> ps)
        {
            _mesh.Clear();

            if (ps.Count >= 2)
            {
                int vtxPerSection = 2;

                var vertices = new Vector3[ps.Count*vtxPerSection];
                var normals = new Vector3[ps.Count*vtxPerSection];
                var uvs = new Vector2[ps.Count*vtxPerSection];
                var colors = new Color[ps.Count*vtxPerSection];

                Matrix4x4 worldToLocal = transform.worldToLocalMatrix;

                // The last two sections bound the head quad, which maps to the texture range
                // _headU to 1. Body sections get i / count * (1 - _headU).
                int idxHeadStart = ps.Count - 2;
                int idxTail = ps.Count - 1;

                float fUVStripLen = 1.0f/ps.Count;

                float remainOfHeadU = 1.0f - _headU;

                for (int i = 0; i < ps.Count; ++i)
                {
                    float yUV;
                    PathSection sec = ps[i];
                    if (i == idxHeadStart)
                    {
                        yUV = _headU;
                    }
                    else if (i == idxTail)
                    {
                        yUV = 1.0f;
                    }
                    else
                    {
                        yUV = i*fUVStripLen*remainOfHeadU;
                    }

                    Vector3 sideDir = sec.widthDir;

                    float delta = 1.0f/(vtxPerSection - 1);
                    for (int j = 0; j < vtxPerSection; ++j)
                    {
                        float xUV = delta*j;
                        int idx = i*vtxPerSection + j;
                        // Offsets run from -_width/2 at xUV 0 to +_width/2 at xUV 1 along the
                        // section's width direction.
                        float delta2 = (xUV - 0.5f)*_width;
                        vertices[idx] = worldToLocal.MultiplyPoint(sec.point + sideDir*delta2);

                        normals[idx] = Vector3.up;

                        if (_swapUV)
                        {
                            uvs[idx] = new Vector2(xUV, yUV);
                        }
                        else
                        {
                            uvs[idx] = new Vector2(yUV, xUV);
                        }
                        colors[idx] = Color.white;
                    }
                }

                // Two triangles per quad between neighbouring sections; for sections 0 and 1 these
                // are (0,1,2) and (2,1,3).
                var triangles = new int[(ps.Count - 1)*(vtxPerSection - 1)*6];

                for (int i = 0; i < ps.Count - 1; ++i)
                {
                    for (int j = 0; j < vtxPerSection - 1; ++j)
                    {
                        triangles[(i*(vtxPerSection - 1) + j)*6] = i*vtxPerSection + j;
                        triangles[(i*(vtxPerSection - 1) + j)*6 + 1] = i*vtxPerSection + j + 1;
                        triangles[(i*(vtxPerSection - 1) + j)*6 + 2] = (i + 1)*vtxPerSection + j;

                        triangles[(i*(vtxPerSection - 1) + j)*6 + 3] = (i + 1)*vtxPerSection + j;
                        triangles[(i*(vtxPerSection - 1) + j)*6 + 4] = i*vtxPerSection + j + 1;
                        triangles[(i*(vtxPerSection - 1) + j)*6 + 5] = (i + 1)*vtxPerSection + j + 1;
                    }
                }
                _mesh.vertices = vertices;
                _mesh.normals = normals;
                _mesh.colors = colors;
                _mesh.uv = uvs;
                _mesh.triangles = triangles;

                _mesh.Optimize();
            }
        }

        public void Clear()
        {
            _path = new Vector3[0];
            _mesh.Clear();
        }

        public void DrawLine(List<Vector3> path)
        {
            _path = path.ToArray();
            if (_mesh == null)
            {
                _mesh = GetComponent<MeshFilter>().mesh;
            }
            RebuildMesh();
        }

        /// <summary>
        /// Searches back from the tail for the last path point farther than _headLength from it. If
        /// there is none, the mesh is left unchanged.
        /// </summary>
        public void RebuildMesh()
        {
            if (_path != null)
            {
                int pathLen = _path.Length;
                if (pathLen >= 2)
                {
                    int sectionIndex = -1;
                    Vector3 vecTail = _path[pathLen - 1];
                    float squareLength = _headLength*_headLength;

                    int i;
                    for (i = pathLen - 2; i >= 0; --i)
                    {
                        Vector3 sideDir = vecTail - _path[i];
                        float sqDis = sideDir.sqrMagnitude;
                        if (squareLength < sqDis)
                        {
                            sectionIndex = i;
                            break;
                        }
                    }

                    if (sectionIndex != -1)
                    {
                        var ps = new List<PathSection>();
                        // Each width direction is the horizontal perpendicular of the step from
                        // the previous point. A section between two steps takes the normalized
                        // average of both, so the ribbon keeps its width at joints. PathSection is
                        // a class, so changing lastSection also updates the entry already in the
                        // list.
                        for (i = 0; i <= sectionIndex; ++i)
                        {
                            Vector3 point = _path[i];
                            var section = new PathSection {point = point};
                            if (i > 0)
                            {
                                PathSection lastSection = ps[i - 1];

                                Vector3 dir = point - lastSection.point;
                                section.widthDir = Vector3.Cross(dir, Vector3.up).normalized;
                                if (i == 1)
                                {
                                    lastSection.widthDir = section.widthDir;
                                }
                                else
                                {
                                    Vector3 v2 = lastSection.widthDir + section.widthDir;
                                    lastSection.widthDir = v2.normalized;
                                }
                            }
                            ps.Add(section);
                        }
                        // The tail always becomes the final section, joined straight to the kept
                        // section even though the points between them were dropped.
                        var tailSection = new PathSection {point = vecTail};
                        PathSection fs = ps[ps.Count - 1];

                        Vector3 dirSection = vecTail - fs.point;
                        tailSection.widthDir = Vector3.Cross(dirSection, Vector3.up).normalized;

                        if (ps.Count == 1)
                        {
                            fs.widthDir = tailSection.widthDir;
                        }
                        else
                        {
                            Vector3 v21 = fs.widthDir + tailSection.widthDir;
                            fs.widthDir = v21.normalized;
                        }

                        ps.Add(tailSection);
                        BuildMesh(ps);
                    }
                }
            }
        }

        private class PathSection
        {
            public Vector3 point;
            public Vector3 widthDir;
        }
    }
}
