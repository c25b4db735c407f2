/*
 * Moves the battle scene's "Main Camera" between framing points. Init binds the camera and adds an
 * EmptyComponent that hosts the coroutines this class starts. It also ensures a
 * BattleFieldCameraArgs exists and copies its clamp rectangle. A framing target is a point plus an
 * args offset, clamped in x/z to that rectangle, with a rotation from
 * ConvertFollowCameraCoordinate. FocusAt, FocusAtBackup and ReleaseFocus tween to their target
 * over a given time, while ReturnFocusFront jumps straight there, and these moves raise
 * BattleEvent.OnBattleFieldCameraPositionChanged. Init must run first, and again after Reset,
 * because the other calls use the camera, args and host it sets up.
 */
using System;
using System.Collections;
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;
using UnityEngine;
using Assets.Scripts.UI;

public class BattleFieldCamera : Singleton<BattleFieldCamera>
{
    /// <summary>
    /// Position and rotation pair used as a tween start or end. It is a class, so one instance can
    /// be reused and mutated, and a coroutine holding it sees later writes.
    /// </summary>
    private class MoveNode
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

    //默认机位: 战场中心(原点)加远景跟随偏移
    public static readonly Vector3 DefaultCameraPosition = BattleFieldCameraArgs.FollowCameraOffsetFar;
    /// <summary>
    /// Set by Init; MainCamera, Position and every move dereference it, so they fail before Init
    /// runs.
    /// </summary>
    private Camera _mCamera;
    /// <summary>
    /// A copy of BattleFieldCameraArgs.MRect taken in Init; Rect is a struct, so later edits to
    /// MRect are not seen until Init runs again. Its x range limits world x and its y range limits
    /// world z.
    /// </summary>
    private Rect _mClampRect;
    /// <summary>
    /// Host component on the camera object for the coroutines this class starts; Reset stops them
    /// and destroys it.
    /// </summary>
    private EmptyComponent _mEmptyComponent;
    /// <summary>
    /// Written only by PauseAutoMove; FollowCameraMovetoCoroutine ends its loop early while it is
    /// true.
    /// </summary>
    private bool _mPauseAutoMove;
    private BattleFieldCameraArgs _battleFieldCameraArgs;
    /// <summary>
    /// FocusAt and FocusAtBackup reuse this pair, and FocusMoveCoroutine reads them every frame, so
    /// a new focus call changes the nodes a still-running focus move reads.
    /// </summary>
    private readonly MoveNode _mFocusMoveEndNode = new MoveNode();
    private readonly MoveNode _mFocusMoveStartNode = new MoveNode();


    /// <summary>
    /// Toggles the args between their far and near follow offsets, and does nothing while the args
    /// are null or destroyed. It moves nothing itself, and only later targets built from
    /// FollowCameraOffset use the new value.
    /// </summary>
    public void ChangeCameraDistance()
    {
        if (_battleFieldCameraArgs)
        {
            _battleFieldCameraArgs.ChangeFollowCameraDistance();
        }
    }

    private IEnumerator AutomoveCoroutine()
    {
        var start = new MoveNode
        {
            Position = _mCamera.transform.position,
            Rotation = _mCamera.transform.rotation
        };

        var end = new MoveNode();
        Vector3 centrePosition;
        if (!GetArmyCentrePosition(out centrePosition))
            yield return true;

        end.Position = Clamp(centrePosition + _battleFieldCameraArgs.FollowCameraOffset);
        end.Rotation = ConvertFollowCameraCoordinate(end.Position, centrePosition);

        yield return _mEmptyComponent.StartCoroutine(FollowCameraMovetoCoroutine(_battleFieldCameraArgs.MoveSpeed, start, end));

        while (true)
        {
            if (_mPauseAutoMove)
            {
                yield return true;
                continue;
            }

            if (!GetArmyCentrePosition(out centrePosition))
            {
                yield return true;
                break;
            }

            end.Position = Clamp(centrePosition + _battleFieldCameraArgs.FollowCameraOffset);
            end.Rotation = ConvertFollowCameraCoordinate(end.Position, centrePosition);

            var distanceZ = Mathf.Abs(end.Position.z - this.Position.z);
            var distanceX = Mathf.Abs(end.Position.x - this.Position.x);

            if (distanceZ > _battleFieldCameraArgs.MinMoveDistance || distanceX > _battleFieldCameraArgs.MinMoveDistance)
            {
                start.Position = _mCamera.transform.position;
                start.Rotation = _mCamera.transform.rotation;
                yield return _mEmptyComponent.StartCoroutine(FollowCameraMovetoCoroutine(_battleFieldCameraArgs.MoveSpeed, start, end));
            }
            else
            {
                this.Position = end.Position;
                _mCamera.transform.rotation = Quaternion.Slerp(_mCamera.transform.rotation, end.Rotation, Time.deltaTime * 1);
                yield return true;
            }
        }
    }

    public void AutoMove()
    {
    }



    /// <summary>
    /// Keeps a target inside the clamp rectangle using x and z only; y passes through. With the
    /// default MRect (x 20 to 130, y -100 to -50), the point (150, 80, -30) fails Contains and has
    /// its x and z passed to Utils.Clamp with those bounds.
    /// </summary>
    private Vector3 Clamp(Vector3 pos)
    {
        if (!_mClampRect.Contains(new Vector2(pos.x, pos.z)))
        {
            Utils.Clamp(ref pos.x, _mClampRect.xMin, _mClampRect.xMax);
            Utils.Clamp(ref pos.z, _mClampRect.yMin, _mClampRect.yMax);
        }
        return pos;
    }

    /// <summary>
    /// Null until Init has run.
    /// </summary>
    public Camera MainCamera { get { return _mCamera; } }

    /// <summary>
    /// Hands the view back to ArmysFollowCamera after a short reveal. It resets the follow script
    /// and waits 0.1 s before showing every army. It then waits 0.5 s more before opening
    /// BattleUiPanel and starting the follow, about 0.6 s in all. A missing camera object or script
    /// skips only the follow calls.
    /// </summary>
    private IEnumerator CruiseCoroutine()
    {
        var camera = GameObject.Find("Main Camera");
        ArmysFollowCamera script = null;
        if (camera != null)
        {
            script = camera.GetComponent<ArmysFollowCamera>();
        }

        if (script != null) script.ResetFollow();

        GameDebug.Log(Utils.GetColorLog("Birth Duration: " + ArmyView3D.SBirthEffectsDuration, Color.white));
        yield return new WaitForSeconds(0.1f);
        Singleton<ArmyView3DMgr>.Instance.SetAllArmyVisible(true);

        yield return new WaitForSeconds(0.5f);
        ViewManager.GetInstance().ShowView<BattleUiPanel>(-1, null, false);
        if (script != null) script.StartFollow();
    }

    /// <summary>
    /// Starts CruiseCoroutine on the host component, so Init must have run.
    /// </summary>
    public void Cruise()
    {
        var start = new MoveNode();

        Vector3 centrePosition;
        GetArmyCentrePosition(out centrePosition);

        start.Position = Clamp(centrePosition + _battleFieldCameraArgs.FollowCameraOffset);
        start.Rotation = ConvertFollowCameraCoordinate(start.Position, centrePosition);
        _mEmptyComponent.StartCoroutine(CruiseCoroutine());
    }

    /// <summary>
    /// Tweens from the current pose to target plus FocusAtCarmeraOffset, clamped, over time
    /// seconds. The returned Coroutine can be yielded on to wait for the move to finish.
    /// </summary>
    public Coroutine FocusAt(Vector3 target, float time)
    {
        _mFocusMoveStartNode.Position = _mCamera.transform.position;
        _mFocusMoveStartNode.Rotation = _mCamera.transform.rotation;

        var pos = Clamp(target + _battleFieldCameraArgs.FocusAtCarmeraOffset);

        _mFocusMoveEndNode.Position = pos;
        _mFocusMoveEndNode.Rotation = ConvertFollowCameraCoordinate(pos, target);

        return _mEmptyComponent.StartCoroutine(FocusMoveCoroutine(_mFocusMoveStartNode, _mFocusMoveEndNode, time));
    }

    /// <summary>
    /// Same as FocusAt but with FocusAtBackupCarmeraOffset. It writes into the same shared start
    /// and end nodes.
    /// </summary>
    public Coroutine FocusAtBackup(Vector3 target, float time)
    {
        _mFocusMoveStartNode.Position = _mCamera.transform.position;
        _mFocusMoveStartNode.Rotation = _mCamera.transform.rotation;

        var pos = Clamp(target + _battleFieldCameraArgs.FocusAtBackupCarmeraOffset);

        _mFocusMoveEndNode.Position = pos;
        _mFocusMoveEndNode.Rotation = ConvertFollowCameraCoordinate(pos, target);

        return _mEmptyComponent.StartCoroutine(FocusMoveCoroutine(_mFocusMoveStartNode, _mFocusMoveEndNode, time));
    }

    /// <summary>
    /// Aims 30 units past the target along +z rather than at the target itself. With the camera at
    /// (105, 100, -27) and the target at the origin, the look direction is (0, 0, 30) minus the
    /// camera position, which is (-105, -100, 57).
    /// </summary>
    private Quaternion ConvertFollowCameraCoordinate(Vector3 cameraPosition, Vector3 targetPosition)
    {
        targetPosition.z += 30;
        var differentPosition = targetPosition - cameraPosition;
        return Quaternion.LookRotation(differentPosition);
    }

    /// <summary>
    /// iTween moves the position, and this loop derives the rotation from progress along the path.
    /// The blend factor reduces to distance travelled from start divided by the total distance.
    /// With a total of 20 and 5 travelled, the rotation is 25% of the way from start to end.
    /// </summary>
    private IEnumerator FocusMoveCoroutine(MoveNode start, MoveNode end, float time)
    {
        // Waits one frame before measuring.
        yield return true;
        var maxDistance = (end.Position - start.Position).magnitude;
        iTween.MoveTo(_mCamera.gameObject, end.Position, time);

        while (true)
        {
            // Stops once within sqrt(0.1), about 0.32 units, of the end. If the camera is already
            // that close, the loop exits at once and only the final snap applies.
            if ((_mCamera.transform.position - end.Position).sqrMagnitude > 0.1f)
            {
                var currentDistance = maxDistance - (_mCamera.transform.position - start.Position).magnitude;
                _mCamera.transform.rotation = Quaternion.Lerp(start.Rotation, end.Rotation, 1 - currentDistance / maxDistance);
                if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
                {
                    BattleEvent.OnBattleFieldCameraPositionChanged();
                }
            }
            else
            {
                break;
            }
            yield return true;
        }
        // Snaps to the exact end pose, because the loop stops short of it and the last lerp is
        // below 1.
        _mCamera.transform.position = end.Position;
        _mCamera.transform.rotation = end.Rotation;
        if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
        {
            BattleEvent.OnBattleFieldCameraPositionChanged();
        }
    }

    private IEnumerator FollowCameraMovetoCoroutine(float speed, MoveNode start, MoveNode end)
    {
        yield return true;
        var maxDistance = (end.Position - start.Position).magnitude;
        var duration = maxDistance / speed;
        var type = UITweener.Method.EaseInOut;
        if (duration < 0.5f)
        {
            type = UITweener.Method.Linear;
        }
        var tweenPosition = TweenPosition.Begin(_mCamera.gameObject, duration, end.Position);
        tweenPosition.method = type;
        var tweenRotation = TweenRotation.Begin(_mCamera.gameObject, duration, end.Rotation);
        tweenRotation.method = type;
        while (true)
        {
            if (_mPauseAutoMove)
            {
                break;
            }
            if ((_mCamera.transform.position - end.Position).sqrMagnitude > 0.1f)
            {
                if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
                {
                    BattleEvent.OnBattleFieldCameraPositionChanged();
                }
            }
            else
            {
                break;
            }
            yield return true;
        }
        GameObject.DestroyImmediate(_mCamera.gameObject.GetComponent<TweenPosition>());
        GameObject.DestroyImmediate(_mCamera.gameObject.GetComponent<TweenRotation>());
    }

    private bool GetArmyCentrePosition(out Vector3 lookatpos)
    {
        lookatpos = Vector3.zero;
        return true;
    }

    /// <summary>
    /// Reset runs first so any previous host and its coroutines are gone before a new host is
    /// attached.
    /// </summary>
    public void Init()
    {

        Reset();
        _mPauseAutoMove = false;
        // Throws when no "Main Camera" object exists.
        _mCamera = GameObject.Find("Main Camera").camera;
        _mEmptyComponent = _mCamera.gameObject.AddComponentIfNotExist<EmptyComponent>();
        // A FreeCameraCtrl would also move the camera in its Update from keys and touches, so it
        // is disabled here.
        var freeCameraCtrl = _mCamera.gameObject.GetComponent<FreeCameraCtrl>();
        if (freeCameraCtrl != null)
        {
            freeCameraCtrl.enabled = false;
        }
        _battleFieldCameraArgs = _mCamera.gameObject.AddComponentIfNotExist<BattleFieldCameraArgs>();
        // An AudioListener is added if missing and enabled either way, so the camera object ends
        // with an enabled listener.
        var audioListener = _mCamera.gameObject.GetComponent<AudioListener>();
        if (audioListener!=null)
        {
            audioListener.enabled = true;
        }
        else
        {
            audioListener = _mCamera.gameObject.AddComponent<AudioListener>();
            audioListener.enabled = true;
        }
        _mClampRect = _battleFieldCameraArgs.MRect;
        if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
        {
            BattleEvent.OnBattleFieldCameraPositionChanged();
        }
    }

    /// <summary>
    /// Only stores the flag; nothing resumes or stops here.
    /// </summary>
    public void PauseAutoMove(bool pause)
    {
        _mPauseAutoMove = pause;
    }

    /// <summary>
    /// Jumps straight to the framing point with no tween and raises the change event once.
    /// </summary>
    public void ReturnFocusFront()
    {
        Vector3 centrePosition;
        GetArmyCentrePosition(out centrePosition);


        _mCamera.transform.localPosition = Clamp(centrePosition + _battleFieldCameraArgs.FollowCameraOffset);
        _mCamera.transform.localRotation = ConvertFollowCameraCoordinate(_mCamera.transform.position, centrePosition);
        if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
        {
            BattleEvent.OnBattleFieldCameraPositionChanged();
        }
    }


    /// <summary>
    /// Tweens back to the framing point over time seconds. It uses fresh nodes, so unlike FocusAt
    /// it does not share state with another running move.
    /// </summary>
    public Coroutine ReleaseFocus(float time)
    {
        var startNode = new MoveNode();
        startNode.Position = _mCamera.transform.position;
        startNode.Rotation = _mCamera.transform.rotation;

        var endNode = new MoveNode();
        Vector3 centrePosition;
        GetArmyCentrePosition(out centrePosition);
        endNode.Position = Clamp(centrePosition + _battleFieldCameraArgs.FollowCameraOffset);
        endNode.Rotation = ConvertFollowCameraCoordinate(endNode.Position, centrePosition);

        return _mEmptyComponent.StartCoroutine(FocusMoveCoroutine(startNode, endNode, time));
    }

    /// <summary>
    /// StopAllCoroutines ends every move this class started, because they all run on this host. The
    /// host is destroyed and nulled, so StartCoroutine calls fail until Init attaches a new one.
    /// </summary>
    public void Reset()
    {
        if (_mEmptyComponent != null)
        {
            _mEmptyComponent.StopAllCoroutines();
            GameObject.DestroyImmediate(_mEmptyComponent);
            _mEmptyComponent = null;
        }
    }

    /// <summary>
    /// Reads and writes the camera's world position directly; the setter raises the change event
    /// after each write.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return this._mCamera.transform.position;
        }

        set
        {
            var pos = value;
            _mCamera.transform.position = pos;
            if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
            {
                BattleEvent.OnBattleFieldCameraPositionChanged();
            }
        }
    }
}
