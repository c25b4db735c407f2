/*
 * Builds a path of cubic Bezier pieces through points added one at a time, and moves a
 * camera-style walker along it. Each Point holds two handles and a KeyData. AddPoint appends a
 * point, AutoGenControl works out handles for the points it affects, and updateSegment rebuilds
 * the affected Segments as polylines, which AllPoints joins lazily. A Walker bound with BindBezier
 * turns those polylines into timed keys, and Update blends between the two keys around the elapsed
 * time. After the curve changes, UpdateBezier regenerates the keys.
 */
using System.Collections.Generic;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class Bezier
    {
        /// <summary>
        /// Camera state at one key. The Walker blends every float and vector field except bFixed,
        /// and writes fTime itself.
        /// </summary>
        public class KeyData
        {
            public bool bFixed;
            public float fFov;

            public float fRatio;
            /// <summary>
            /// Travel speed at this key. In constant-speed mode the Walker replaces it with its own
            /// speed. The time to the next key uses the mean of the two speeds.
            /// </summary>
            public float fSpeed;
            /// <summary>
            /// Arrival time in seconds from the first key. updateKeyPoints sets it, and the value
            /// is already divided by the play speed.
            /// </summary>
            public float fTime;
            public float fVisualRange;
            public Vector3 vCameraDir;

            public Vector3 vCameraUp;
            public Vector3 vPos;
        } //KeyData

        /// <summary>
        /// A path point with two handles. updateSegment uses index 0 as the incoming handle of the
        /// segment that ends here, and index 1 as the outgoing handle of the segment that starts
        /// here.
        /// </summary>
        public class Point
        {
            private readonly Vector3[] m_vControlPos = new Vector3[2];

            /// <summary>
            /// Returned by reference. Walker.genKeyPoints puts this same object into its key list,
            /// so retiming writes fSpeed and fTime back into it.
            /// </summary>
            private KeyData m_KeyData = new KeyData();

            public Point() {}

            public KeyData keyData
            {
                get { return m_KeyData; }
                set { m_KeyData = value; }
            }

            public Vector3 Pos { get; set; }

            public Vector3 GetControlPos(int idx)
            {
                return m_vControlPos[idx];
            }

            /// <summary>
            /// With bInline, the other handle is mirrored through Pos so that both handles lie on
            /// one line. For example, Pos (0,0,0) with handle 0 at (-1,0,0) puts handle 1 at
            /// (1,0,0). Pos must be set first, because the mirror reads it.
            /// </summary>
            public void SetControlPos(Vector3 vPos, int idx, bool bInline = false)
            {
                m_vControlPos[idx] = vPos;
                int iOther = idx == 0 ? 1 : 0;
                if (bInline)
                {
                    m_vControlPos[iOther] = 2.0f * Pos - m_vControlPos[idx];
                }
            }
        } //Point

        /// <summary>
        /// One cubic piece between two points, kept both as its four defining positions and as a
        /// polyline that starts at the start point and ends at the end point.
        /// </summary>
        public class Segment
        {
            private readonly LinkedList<Vector3> m_listPoint = new LinkedList<Vector3>();
            private Vector3 m_vControlHead;
            private Vector3 m_vControlTail;
            private Vector3 m_vEnd;
            private Vector3 m_vStart;

            public Segment() {}

            public LinkedList<Vector3> Points
            {
                get { return m_listPoint; }
            }

            /// <summary>
            /// Clears the polyline and refills it from scratch; with bStraight only the two end
            /// points remain. The control positions are absolute points, not offsets from the ends.
            /// This code always returns true.
            /// </summary>
            public bool Create(Vector3 vStart, Vector3 vEnd, Vector3 vControlHead, Vector3 vControlTail,
                               bool bStraight = false)
            {
                m_listPoint.Clear();
                m_vStart = vStart;
                m_vEnd = vEnd;
                m_vControlHead = vControlHead;
                m_vControlTail = vControlTail;

                m_listPoint.AddLast(m_vStart);
                if (!bStraight)
                {
                    generatePoints();
                }
                m_listPoint.AddLast(m_vEnd);

                return true;
            }

            /// <summary>
            /// Samples the curve and keeps only the samples where the polyline bends, so straight
            /// stretches add few points.
            /// </summary>
            private void generatePoints()
            {
                Vector3 vDis = m_vStart - m_vEnd;
                float disLen = vDis.magnitude;
                Vector3 v1 = m_vControlHead;
                Vector3 v2 = m_vControlTail;
                v1.Normalize();
                v2.Normalize();
                float dot = Vector3.Dot(v1, v2);

                // The sample count grows with the end-to-end distance. It is scaled by up to 2 by
                // the sine of the angle between the two control positions, each taken as a vector
                // from the origin. For example, ends 10 apart with control vectors at right angles
                // give 10 * (1 + 1) = 20, so resolution is 40.
                disLen *= (1.0f + Mathf.Abs(Mathf.Sin(Mathf.Acos(dot))));
                var resolution = (int)(disLen * 2 + 0.5f);
                // Utils.Clamp bounds the sample count to between 10 and 98.
                Utils.Clamp(ref resolution, 10, 98);

                // vLast is the candidate sample. It is stored only once the next sample shows that
                // the direction changes. Candidates run from t = 1/resolution upward.
                Vector3 vLast = GetValue(1.0f / resolution);
                for (int i = 1; i < resolution - 1; ++i)
                {
                    float t = (i + 1) / (float)resolution;
                    Vector3 vCur = GetValue(t);
                    Vector3 vLine1 = vLast - m_listPoint.Last.Value;
                    Vector3 vLine2 = vCur - vLast;

                    vLine1.Normalize();
                    vLine2.Normalize();

                    // Normalize gives a zero vector for near-zero lengths, so coincident samples
                    // end sampling here. Create still appends the end point after whatever was
                    // kept.
                    if (vLine1.sqrMagnitude <= float.Epsilon || vLine2.sqrMagnitude <= float.Epsilon)
                    {
                        return;
                    }
                    // A candidate is dropped when its incoming and outgoing steps are within about
                    // 2.6 degrees of parallel or opposite, that is |cos| >= 0.999.
                    if (Mathf.Abs(Vector3.Dot(vLine1, vLine2)) < 0.999f)
                    {
                        m_listPoint.AddLast(vLast);
                    }
                    vLast = vCur;
                }
            } //generatePoints

            /// <summary>
            /// Sum of the polyline's chord lengths, so it is never longer than the true curve.
            /// Returns 0 when there are fewer than two points.
            /// </summary>
            public float GetLength()
            {
                float fLength = 0f;
                if (m_listPoint.Count >= 2)
                {
                    for (LinkedListNode<Vector3> node = m_listPoint.First.Next; node != null; node = node.Next)
                    {
                        Vector3 vDir = node.Value - node.Previous.Value;
                        fLength += vDir.magnitude;
                    }
                }
                return fLength;
            }

            /// <summary>
            /// Bernstein form of the cubic Bezier. t = 0 gives the start, t = 1 the end, and t =
            /// 0.5 gives (start + 3*head + 3*tail + end) / 8. t is not clamped.
            /// </summary>
            public Vector3 GetValue(float t)
            {
                float t1 = 1.0f - t;
                return m_vStart*t1*t1*t1 + 3f*m_vControlHead*t*t1*t1 + 3f*m_vControlTail*t*t*t1 + m_vEnd*t*t*t;
            }
        } //Segment

        /// <summary>
        /// Walks a bound Bezier. Keys are generated on BindBezier or UpdateBezier, timed by
        /// updateKeyPoints, and sampled by Update into a single CurKeyData object.
        /// </summary>
        public class Walker
        {
            private readonly LinkedList<KeyData> m_listKeyPoints = new LinkedList<KeyData>();
            /// <summary>
            /// One object reused by every Update, so anyone reading CurKeyData sees it change in
            /// place.
            /// </summary>
            private KeyData m_CurKeyData = new KeyData();

            private bool m_bConstantSpeed;
            private Bezier m_Bezier;
            private bool m_bIsPlaying;
            private bool m_bLoop;
            private bool m_bReverse;
            /// <summary>
            /// Raw seconds since Play. Play speed is not applied here; it is folded into the key
            /// times instead.
            /// </summary>
            private float m_fEllapseTime;

            /// <summary>
            /// Divides every key time, so a value of 2 halves the run's duration. Changing it needs
            /// updateKeyPoints, which Play and UpdateBezier call.
            /// </summary>
            private float m_fPlaySpeed = 1.0f;

            private float m_fSpeed;

            public Walker() {}
            public KeyData CurKeyData
            {
                get { return m_CurKeyData; }
            }
            public bool IsPlaying
            {
                get { return m_bIsPlaying; }
            }
            public LinkedList<KeyData> Points
            {
                get { return m_listKeyPoints; }
            }
            /// <summary>
            /// Rejects curves with fewer than two points and negative speeds, leaving the earlier
            /// state untouched. Otherwise it stores the options, builds the keys, then times them;
            /// timing must come second because it walks the generated list. fSpeed is read only in
            /// constant-speed mode.
            /// </summary>
            public bool BindBezier(Bezier bezier, float fSpeed = 0f, bool bConstantSpeed = false, bool bLoop = false,
                                   bool bReverse = false)
            {
                if (bezier.GetPointNum() < 2)
                {
                    return false;
                }
                if (fSpeed < 0)
                {
                    return false;
                }
                m_fSpeed = fSpeed;
                m_bLoop = bLoop;
                m_bReverse = bReverse;
                m_bConstantSpeed = bConstantSpeed;
                m_Bezier = bezier;
                genKeyPoints();
                updateKeyPoints();
                return true;
            }

            /// <summary>
            /// Flattens the curve into keys. Each segment adds its start point's own KeyData
            /// object, then one new KeyData per interior polyline point. The final point's KeyData
            /// is appended once after the loop.
            /// </summary>
            private void genKeyPoints()
            {
                m_listKeyPoints.Clear();
                int pointNum = m_Bezier.GetPointNum();
                int segmentNum = m_Bezier.GetSegmentNum();
                Point lastPoint = null;
                for (int i = 0; i < segmentNum; ++i)
                {
                    Point point = m_Bezier.PointIndexOf(i);
                    lastPoint = m_Bezier.PointIndexOf(i + 1);
                    // On the last segment, if the final point lies within 0.01 of the first, the
                    // path counts as closed. The segment then blends toward point 0's key data
                    // instead of the final point's.
                    if (i + 1 == pointNum - 1)
                    {
                        Vector3 vDis = m_Bezier.PointIndexOf(pointNum - 1).Pos - m_Bezier.PointIndexOf(0).Pos;
                        if (vDis.magnitude < 0.01f)
                        {
                            lastPoint = m_Bezier.PointIndexOf(0);
                        }
                    }
                    m_listKeyPoints.AddLast(point.keyData);
                    LinkedList<Vector3> listPoint = m_Bezier.SegmentIndexOf(i).Points;
                    float fSegmentLen = m_Bezier.SegmentIndexOf(i).GetLength();

                    float fAccLen = 0f;

                    // Visits interior polyline points only, so a straight segment with two points
                    // adds no interior keys.
                    for (LinkedListNode<Vector3> node = listPoint.First.Next; node != listPoint.Last; node = node.Next)
                    {
                        Vector3 vDir = node.Value - node.Previous.Value;
                        fAccLen += vDir.magnitude;
                        // Arc-length fraction up to this node. For example, polyline pieces of
                        // length 2, 3 and 5 put the two interior nodes at t = 0.2 and t = 0.5.
                        float t = (fAccLen / fSegmentLen);
                        // Every float and vector is blended linearly between the two point keys.
                        // bFixed is copied from the segment's start point.
                        var keyData = new KeyData
                        {
                            vPos = node.Value,
                            vCameraDir = point.keyData.vCameraDir * (1.0f - t) + lastPoint.keyData.vCameraDir * t,
                            vCameraUp = point.keyData.vCameraUp * (1.0f - t) + lastPoint.keyData.vCameraUp * t,
                            fSpeed = point.keyData.fSpeed * (1.0f - t) + lastPoint.keyData.fSpeed * t,
                            fFov = point.keyData.fFov * (1.0f - t) + lastPoint.keyData.fFov * t,
                            fRatio = point.keyData.fRatio * (1.0f - t) + lastPoint.keyData.fRatio * t,
                            fVisualRange = point.keyData.fVisualRange * (1.0f - t) + lastPoint.keyData.fVisualRange * t,
                            bFixed = point.keyData.bFixed
                        };
                        m_listKeyPoints.AddLast(keyData);
                    }
                }

                // The end key is the shared KeyData of the final point, or of point 0 when the
                // path is closed.
                var lp = lastPoint;
                if (lp != null)
                {
                    m_listKeyPoints.AddLast(lp.keyData);
                }
            }

            /// <summary>
            /// Restarts from time zero. Key times are recomputed only when the play speed actually
            /// changes, because each fTime is divided by it.
            /// </summary>
            public void Play(float fPlaySpeed = 1.0f)
            {
                m_bIsPlaying = true;
                m_fEllapseTime = 0;
                if (Mathf.Abs(m_fPlaySpeed - fPlaySpeed) > float.Epsilon)
                {
                    m_fPlaySpeed = fPlaySpeed;
                    updateKeyPoints();
                }
            }

            public void Stop()
            {
                m_bIsPlaying = false;
            }

            /// <summary>
            /// Advances the clock and fills CurKeyData from the pair of keys around the current
            /// time. Does nothing while stopped.
            /// </summary>
            public void Update(float fDeltaTime)
            {
                if (m_bIsPlaying)
                {
                    m_fEllapseTime += fDeltaTime;
                    float fTotalTime = m_listKeyPoints.Last.Value.fTime;
                    float fCurTime = m_fEllapseTime;
                    // Number of whole runs completed. A non-looping walker stops once one run is
                    // done; a looping one wraps the time back into the run.
                    var nLoopCount = (int)(fCurTime / fTotalTime);
                    if (!m_bLoop && nLoopCount >= 1)
                    {
                        Stop();
                        return;
                    }
                    fCurTime -= nLoopCount*fTotalTime;

                    bool bReverse = m_bReverse;
                    if (!m_bLoop)
                    {
                        if ((nLoopCount%2) == 1)
                        {
                            bReverse = !m_bReverse;
                        }
                        else
                        {
                            bReverse = m_bReverse;
                        }
                    }

                    // Going forward, the walk starts at the first key. In reverse it starts at the
                    // last key and compares against the mirrored times total - fTime. The first
                    // key pair whose later time is not before fCurTime is used; if none matches,
                    // CurKeyData keeps its earlier values.
                    LinkedListNode<KeyData> node = bReverse ? m_listKeyPoints.Last : m_listKeyPoints.First;
                    for (; node != (bReverse ? m_listKeyPoints.First : m_listKeyPoints.Last);
                         node = bReverse ? node.Previous : node.Next)
                    {
                        KeyData cur = node.Value;
                        KeyData next = bReverse ? node.Previous.Value : node.Next.Value;
                        if (fCurTime <=
                            (bReverse ? (fTotalTime - next.fTime) : next.fTime))
                        {
                            float fIntervalTime = Mathf.Abs(next.fTime - cur.fTime);
                            float fTime = fCurTime -
                                          (bReverse ? (fTotalTime - cur.fTime) : cur.fTime);
                            Vector3 vDir = next.vPos - cur.vPos;

                            // Speed is treated as changing linearly across the interval, so
                            // distance = v0*τ + a*τ²/2. Example at play speed 1: speeds 2 and 4
                            // over a 6-unit piece give a 2 s interval and a = 1. At τ = 1 the
                            // distance is 2.5 and t ≈ 0.42; at τ = 2 the distance is 6 and t = 1.
                            float fAcceleratedSpeed = (next.fSpeed - cur.fSpeed)/fIntervalTime*m_fPlaySpeed;

                            float fDistance = cur.fSpeed*fTime*m_fPlaySpeed +
                                              fAcceleratedSpeed/2*fTime*fTime;
                            // t is the fraction of this straight piece already covered. It drives
                            // the blend of every other field, while the position moves along the
                            // piece by fDistance.
                            float t = fDistance/vDir.magnitude;
                            vDir.Normalize();
                            m_CurKeyData.vCameraDir = next.vCameraDir*t + cur.vCameraDir*(1.0f - t);

                            m_CurKeyData.vCameraDir.Normalize();
                            if (bReverse)
                            {
                                m_CurKeyData.vCameraDir *= -1;
                            }
                            m_CurKeyData.vCameraUp = next.vCameraUp*t + cur.vCameraUp*(1.0f - t);
                            m_CurKeyData.vCameraUp.Normalize();
                            m_CurKeyData.vPos = cur.vPos + vDir*fDistance;
                            m_CurKeyData.fFov = next.fFov*t + cur.fFov*(1.0f - t);
                            m_CurKeyData.fRatio = next.fRatio*t + cur.fRatio*(1.0f - t);
                            m_CurKeyData.fVisualRange = next.fVisualRange*t + cur.fVisualRange*(1.0f - t);
                            // bFixed is not blended; it follows cur, the key the walk is leaving.
                            m_CurKeyData.bFixed = cur.bFixed;
                            break;
                        }
                    }
                }
            } //Update

            //如果bezier变了重新刷新KeyPoints
            public void UpdateBezier()
            {
                // Rebuilds the keys from the current curve while keeping the walker's place. The
                // play speed is scaled by old/regenerated total time, and the elapsed time by
                // final/old total. Example: old total 10, regenerated 15, so play speed × 10/15,
                // times stretch to 22.5 and elapsed time × 2.25. The fraction of the run stays the
                // same. A walker that was never bound has no keys and is left alone.
                if (m_listKeyPoints.Count <= 0)
                {
                    return;
                }
                float fOldTotalTime = m_listKeyPoints.Last.Value.fTime;
                genKeyPoints();
                updateKeyPoints();
                if (m_listKeyPoints.Count <= 0)
                {
                    return;
                }

                float fNewTotalTime = m_listKeyPoints.Last.Value.fTime;

                m_fPlaySpeed *= fOldTotalTime/fNewTotalTime;
                updateKeyPoints();

                fNewTotalTime = m_listKeyPoints.Last.Value.fTime;
                m_fEllapseTime *= fNewTotalTime/fOldTotalTime;
            }

            /// <summary>
            /// Assigns cumulative arrival times from the mean of neighbouring speeds, which is
            /// exact when speed changes linearly over a piece. For example, distance 6 at speeds 2
            /// and 4 with play speed 1 takes 2 * 6 / 6 = 2 s. In constant-speed mode each key's
            /// speed is overwritten first, before the time line reads it.
            /// </summary>
            private void updateKeyPoints()
            {
                for (LinkedListNode<KeyData> node = m_listKeyPoints.First; node != null; node = node.Next)
                {
                    KeyData data = node.Value;
                    if (m_bConstantSpeed)
                    {
                        data.fSpeed = m_fSpeed;
                    }
                    if (node == m_listKeyPoints.First)
                    {
                        data.fTime = 0.0f;
                    }
                    else
                    {
                        KeyData pre = node.Previous.Value;
                        Vector3 vDir = data.vPos - pre.vPos;
                        float fDistance = vDir.magnitude;

                        data.fTime = pre.fTime + 2.0f*fDistance/(pre.fSpeed + data.fSpeed)/m_fPlaySpeed;
                    }
                }
            } //updateKeyPoints
        } //Walker

        //----------------------------------Updates--------------------------------------

        #region Updates

        private readonly LinkedList<Vector3> _listAllPoints = new LinkedList<Vector3>();
        /// <summary>
        /// The added points in order; segment i runs from point i to point i + 1.
        /// </summary>
        private readonly LinkedList<Point> _listBezierPoint = new LinkedList<Point>();
        /// <summary>
        /// updateSegment grows this to one fewer than the point count; only Clear shrinks it.
        /// </summary>
        private readonly LinkedList<Segment> _listSegment = new LinkedList<Segment>();

        /// <summary>
        /// Set by AddPoint and Clear. AllPoints rebuilds its cached list only when this is set and
        /// segments exist.
        /// </summary>
        private bool _bChanged;

        #endregion Updates

        public Bezier() {}

        /// <summary>
        /// Joins every segment's polyline into one list. Each segment's first point is skipped
        /// because it equals the previous segment's last; segment 0's first point is added once at
        /// the start. The returned list is the cached instance and is refilled in place on the next
        /// rebuild.
        /// </summary>
        public LinkedList<Vector3> AllPoints
        {
            get
            {
                if (_bChanged && _listSegment.Count > 0)
                {
                    _bChanged = false;
                    _listAllPoints.Clear();

                    _listAllPoints.AddLast(_listSegment.First.Value.Points.First.Value);
                    foreach (Segment seg in _listSegment)
                    {
                        int num = 0;
                        foreach (Vector3 v in seg.Points)
                        {
                            if (num != 0)
                            {
                                _listAllPoints.AddLast(v);
                            }
                            ++num;
                        } //foreach
                    }
                }
                return _listAllPoints;
            }
        }

        //------------------------------------------------Functions-------------------------------

        #region Functions

        public Point AddPoint(Vector3 vPos)
        {
            // The key position gets the same position, so walkers start from it. Handles are
            // generated before segments are rebuilt, because segments read the handles.
            _bChanged = true;
            var point = new Point {Pos = vPos};
            point.keyData.vPos = vPos;
            _listBezierPoint.AddLast(point);
            AutoGenControl();
            updateSegment();
            return point;
        } //addPoint

        /// <summary>
        /// Gives interior points smooth handles along the line through their two neighbours, each
        /// handle one third of the distance to that neighbour. By default only point num - 2, the
        /// one beside the newly added point, is recomputed; bAll recomputes every interior point.
        /// </summary>
        private void AutoGenControl(bool bAll = false)
        {
            int num = _listBezierPoint.Count;
            if (num > 1)
            {
                Vector3 p0, p1, p2, dir;
                int iStart = num - 2;
                // With num = 2 the start of 0 is raised to 1, so the loop does not run; with num =
                // 3 only point 1 is recomputed.
                Utils.Clamp(ref iStart, 1, num - 1);
                if (bAll)
                {
                    iStart = 1;
                }

                for (int i = iStart; i < num - 1; ++i)
                {
                    p0 = PointIndexOf(i - 1).Pos;
                    p1 = PointIndexOf(i).Pos;
                    p2 = PointIndexOf(i + 1).Pos;

                    Vector3 vDis1 = p1 - p0;
                    float fLen1 = vDis1.magnitude/3.0f;

                    Vector3 vDis2 = p2 - p1;
                    float fLen2 = vDis2.magnitude/3.0f;
                    // The tangent at point i is parallel to the chord from its previous neighbour
                    // to its next one.
                    dir = p2 - p0;
                    dir.Normalize();
                    Point point = PointIndexOf(i);
                    point.SetControlPos(point.Pos - dir*fLen1, 0);
                    point.SetControlPos(point.Pos + dir*fLen2, 1);
                }

                if (num > 2)
                {
                    // A last point within 0.01 of the first makes the path closed. Point 0 then
                    // gets an interior-style tangent from points num - 2 and 1, the last point is
                    // snapped onto point 0, and the end-handle steps below are skipped.
                    Vector3 vDis = PointIndexOf(0).Pos - PointIndexOf(num - 1).Pos;
                    if (vDis.magnitude < 0.01f)
                    {
                        p0 = PointIndexOf(num - 2).Pos;
                        p1 = PointIndexOf(0).Pos;
                        p2 = PointIndexOf(1).Pos;
                        Vector3 vDis1 = p1 - p0;
                        float fLen1 = vDis1.magnitude/3.0f;

                        Vector3 vDis2 = p2 - p1;
                        float fLen2 = vDis2.magnitude/3.0f;
                        dir = p2 - p0;
                        dir.Normalize();
                        Point point = PointIndexOf(0);
                        point.SetControlPos(point.Pos - dir*fLen1, 0);
                        point.SetControlPos(point.Pos + dir*fLen2, 1);
                        PointIndexOf(num - 1).Pos = PointIndexOf(0).Pos;
                        return;
                    }
                }
                // The first point's handles depend on point 1's incoming handle. That handle is
                // recomputed only while there are at most three points, or with bAll, so the first
                // handles are left alone after that. With two points, the first handle aims
                // straight at point 1.
                if (num <= 3 || bAll)
                {
                    p0 = PointIndexOf(0).Pos;
                    p1 = PointIndexOf(1).GetControlPos(0);
                    if (num == 2)
                    {
                        p1 = PointIndexOf(1).Pos;
                    }
                    Vector3 vDis1 = p1 - p0;
                    float fLen1 = vDis1.magnitude/3.0f;
                    dir = p1 - p0;
                    dir.Normalize();
                    // Handle 0 goes behind p0 and is mirrored, which puts handle 1 one third of
                    // the way toward the target. With points (0,0,0) and (3,0,0), handle 0 lands
                    // at (-1,0,0) and handle 1 at (1,0,0).
                    PointIndexOf(0).SetControlPos(p0 - dir*fLen1, 0, true);
                }

                p0 = PointIndexOf(num - 2).GetControlPos(1);
                p1 = PointIndexOf(num - 1).Pos;
                Vector3 vDis11 = p1 - p0;
                float fLen11 = vDis11.magnitude/3.0f;
                dir = p1 - p0;
                dir.Normalize();
                // The last point's incoming handle points back toward the previous point's
                // outgoing handle, at one third of that distance. Continuing the example, from
                // (1,0,0) to (3,0,0) it lands near (2.33,0,0), so the two-point segment is
                // straight.
                PointIndexOf(num - 1).SetControlPos(p1 - dir*fLen11, 0, true);
            }
        } //AutoGenControl

        /// <summary>
        /// Aims each point's camera direction at the next point's key position, and the last point
        /// copies the direction of the one before it. Needs at least two points; AddPoint does not
        /// call it.
        /// </summary>
        public void AutoGenDir()
        {
            if (_listBezierPoint.Count >= 2)
            {
                LinkedListNode<Point> node = _listBezierPoint.First;
                Point curP = null;
                Point nextP = null;
                for (; node.Next != null; node = node.Next)
                {
                    curP = node.Value;
                    nextP = node.Next.Value;
                    Vector3 v = nextP.keyData.vPos - curP.keyData.vPos;
                    curP.keyData.vCameraDir = v.normalized;
                }
                if (curP != null && nextP != null)
                {
                    nextP.keyData.vCameraDir = curP.keyData.vCameraDir;
                }
            }
        }

        /// <summary>
        /// Drops the points, segments and cached polyline. Walkers bound earlier keep their old key
        /// lists until BindBezier or UpdateBezier runs again.
        /// </summary>
        public void Clear()
        {
            _bChanged = true;
            _listBezierPoint.Clear();
            _listSegment.Clear();
            _listAllPoints.Clear();
        }

        public int GetPointNum()
        {
            return _listBezierPoint.Count;
        }

        public int GetSegmentNum()
        {
            return _listSegment.Count;
        }

        /// <summary>
        /// Linear walk of the linked list that returns null for an index out of range. Loops that
        /// call it once per index take quadratic time.
        /// </summary>
        public Point PointIndexOf(int idx)
        {
            int num = 0;
            foreach (Point item in _listBezierPoint)
            {
                if (num == idx)
                {
                    return item;
                }
                ++num;
            }
            return null;
        }

        public Segment SegmentIndexOf(int idx)
        {
            int num = 0;
            foreach (Segment item in _listSegment)
            {
                if (num == idx)
                {
                    return item;
                }
                ++num;
            }
            return null;
        }

        /// <summary>
        /// Appends Segments until there is one per neighbouring pair, then rebuilds segment i from
        /// point i's handle 1 and point i + 1's handle 0. Normally only the last two segments are
        /// rebuilt, the ones touching the changed handles; with 5 points that means segments 2 and
        /// 3. A closed path or bAll rebuilds every segment, since point 0's handles may have moved.
        /// </summary>
        private void updateSegment(bool bAll = false)
        {
            int num = _listBezierPoint.Count;
            if (num < 2)
            {
                return;
            }
            int segmentNum = _listSegment.Count;
            for (int i = 0; i < num - segmentNum - 1; i++)
            {
                var seg = new Segment();
                _listSegment.AddLast(seg);
            }
            segmentNum = _listSegment.Count;
            int iStart = segmentNum - 2;
            Utils.Clamp(ref iStart, 0, segmentNum - 1);
            if (!bAll)
            {
                if (num > 2)
                {
                    Vector3 vDis = PointIndexOf(0).Pos - PointIndexOf(num - 1).Pos;
                    if (vDis.magnitude < 0.01f)
                    {
                        iStart = 0;
                    }
                }
            }
            else
            {
                iStart = 0;
            }
            for (int i = iStart; i < segmentNum; ++i)
            {
                Point point = PointIndexOf(i);
                Point nextPoint = PointIndexOf(i + 1);
                if (!SegmentIndexOf(i).Create(point.Pos, nextPoint.Pos, point.GetControlPos(1), nextPoint.GetControlPos(0)))
                {
                    return;
                }
            }
        } //updateSegment

        #endregion Functions
    } //Bezier
}
