/*
 * Pans the "Main Camera" by dragging on a shared full-screen "SceneCollider" box under the UI
 * camera. A drag shifts the camera's localPosition in x and z and builds momentum. Update keeps
 * the camera gliding after release, damps the momentum and springs it back inside the bounds.
 * LateUpdate then sets this object's own rotation from the camera's localPosition read as Euler
 * angles. CreateCameraRotate creates the single instance, the collider and the press, drag and
 * click hooks. The two SwitchTo methods swap the bounds and drag limits for battle or main-scene
 * use.
 */
using UnityEngine;
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;

public class CameraRotate : MonoBehaviour 
{
	public float MaxMomentum = 30;
	public float MoveScale = 0.5f;
	public float MinRotateX = 20;
	public float MaxRotateX = 130;
	public float MinRotateZ = -100;
	public float MaxRotateZ = -50;

    const float LIMIT_SCALE = 1.5f;
	const float MIN_DELTA_TIME = 0.05f;
	
	/// <summary>
	/// Half the width of the soft x bounds. Move hard-stops at centre ± 1.5 half-spans. Battle
	/// bounds 20 to 130 give a centre of 75, a half-span of 55 and hard limits of -7.5 and 157.5.
	/// </summary>
	public float MSemiSpanX 
    {
		get
		{
			return (MaxRotateX - MinRotateX) * 0.5f;
		}
	}
	
	public float MSemiSpanZ 
    {
		get
		{
			return (MaxRotateZ - MinRotateZ) * 0.5f;
		}
	}
	
	public float MCenterX 
    {
		get
		{
			return (MinRotateX + MaxRotateX) * 0.5f;
		}
	}
	
	public float MCenterZ 
    {
		get
		{
			return (MinRotateZ + MaxRotateZ) * 0.5f;
		}
	}
	
	Vector2 mMomentum = Vector2.zero;
	Vector2 _mRestrictSize;
	float _cos;
	float _sin;

	float mDeltaTime;
	bool mLock; 
	bool mPressed;
	float mPressTime;

    GameObject _mainCamera;

    static GameObject _sceneColliderObj;

    private bool _atBattle;
    public CameraRotate(bool atBattle)
    {
        this._atBattle = atBattle;
    }
    
	/// <summary>
	/// Stops a running dock spring so it does not pull against a new press.
	/// </summary>
	void DisableSpring() {
		SpringPosition sp = _mainCamera.GetComponent<SpringPosition>();
		if (sp != null) 
        {
			sp.enabled = false;
		}
	}
	
	/// <summary>
	/// Starts a spring on the camera's localPosition. When out of bounds, it targets the nearest
	/// edge via Utils.Clamp at strength 5; otherwise it targets the current position at strength 2.
	/// </summary>
	void dock() 
    {
		Vector3 dockPos = _mainCamera.transform.localPosition;
        if (!isInBounds())
        {
            Utils.Clamp(ref dockPos.x, MinRotateX, MaxRotateX);
            Utils.Clamp(ref dockPos.z, MinRotateZ, MaxRotateZ);
            SpringPosition.Begin(_mainCamera, dockPos, 5);
        }
        else
        {
            SpringPosition.Begin(_mainCamera, dockPos, 2);
        }
	}

    /// <summary>
    /// Inclusive check against the soft bounds, in x and z only.
    /// </summary>
    bool isInBounds()
    {
        var pos = _mainCamera.transform.localPosition;
        if (pos.x < MinRotateX || pos.x > MaxRotateX)
        {
            return false;
        }

        if (pos.z < MinRotateZ || pos.z > MaxRotateZ)
        {
            return false;
        }
        return true;
    }
	
	void LateUpdate () {
		transform.localRotation = Quaternion.Euler(_mainCamera.transform.localPosition);
	}
	
	public void LockRotate() {
		mLock = true;
	}
	
	/// <summary>
	/// Outside the soft bounds the drag counts half, which gives a rubber-band feel. In battle
	/// mode, x and z each mix both drag axes: with _cos and _sin at 0.5, a drag of (10, 0) lowers x
	/// by 5 and z by 5. Subtracting moves the camera against the finger. The result is then
	/// hard-clamped to 1.5 half-spans around the centre.
	/// </summary>
	void Move (Vector2 delta) {
		if (!isInBounds()){
			delta *= 0.5f;
		}
		
		Vector3 movePos = _mainCamera.transform.localPosition;
		if (_atBattle)
		{
		    movePos.x -= delta.x * _cos - delta.y * _sin;
		    movePos.z -= delta.x * _sin + delta.y * _cos;
        }
        else
        {
            movePos.x -= delta.x;
            movePos.z -= delta.y;
        }

        if (movePos.x < MCenterX - LIMIT_SCALE * MSemiSpanX) {
            movePos.x = MCenterX - LIMIT_SCALE * MSemiSpanX;
        }
		if (movePos.z < MCenterZ - LIMIT_SCALE * MSemiSpanZ) {
            movePos.z = MCenterZ - LIMIT_SCALE * MSemiSpanZ;
        }
        if (movePos.x > MCenterX + LIMIT_SCALE * MSemiSpanX) {
            movePos.x = MCenterX + LIMIT_SCALE * MSemiSpanX;
        }
		if (movePos.z > MCenterZ + LIMIT_SCALE * MSemiSpanZ) {
            movePos.z = MCenterZ + LIMIT_SCALE * MSemiSpanZ;
        }
	
		_mainCamera.transform.localPosition = movePos;
        if (BattleEvent.OnBattleFieldCameraPositionChanged != null)
        {
            BattleEvent.OnBattleFieldCameraPositionChanged();
        }
	}
	
	/// <summary>
	/// Drags that start in the bottom-left area sized by _mRestrictSize are ignored. Setting
	/// clickNotification to BasedOnDelta makes NGUI decide on release, from the drag distance,
	/// whether it still counts as a click.
	/// </summary>
	void OnDragTerrain(GameObject go, Vector2 delta) {
        if (CheckIfDragInsideChatContentRoot(UICamera.currentTouch.pos))
            return;

		if (!mLock) {
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			Move(delta*MoveScale);
			
			//计算滑动的惯性
			mMomentum = Vector2.Lerp(mMomentum, mMomentum + delta, 0.67f);
			Utils.Clamp(ref mMomentum.x, -MaxMomentum, MaxMomentum);
			Utils.Clamp(ref mMomentum.y, -MaxMomentum, MaxMomentum);

			//拖动速度上限为 MaxMomentum
			float len = mMomentum.magnitude;
			// The length cap still matters after the per-axis clamp: (30, 30) has a length of
			// about 42.4 and is scaled to about (21.2, 21.2).
			if (len > MaxMomentum) {
				mMomentum.x = MaxMomentum / len * mMomentum.x;
				mMomentum.y = MaxMomentum / len * mMomentum.y;
			}
		}
	}
	
	/// <summary>
	/// A press zeroes the momentum, stops the spring and, in battle, pauses the auto move. A
	/// release stores the hold time clamped to 0.05 to 0.5 s, which Update uses to scale the glide.
	/// </summary>
	void OnPressTerrain(GameObject go, bool isPress) {
		if (!mLock) {
			mPressed = isPress;
			if (isPress) {
				mPressTime = Time.time;
				mMomentum = Vector3.zero;
				DisableSpring();
                if (_atBattle)
                {
                    Singleton<BattleFieldCamera>.Instance.PauseAutoMove(true);
                }
			}
			else {
				mDeltaTime = Time.time - mPressTime;
				if (mDeltaTime > 0.5f)
                { 
					mDeltaTime = 0.5f;
				}
				if (mDeltaTime < MIN_DELTA_TIME) 
                {
					mDeltaTime = MIN_DELTA_TIME;
				}
			}
		}
	}

	/// <summary>
	/// Clears the momentum and stops the spring like a press; in battle it resumes the auto move
	/// that a press paused.
	/// </summary>
	void OnClickTerrain (GameObject go) 
    {
		if (!mLock) 
        {
			mPressTime = Time.time;
			mMomentum = Vector3.zero;
			DisableSpring();
            if (_atBattle)
            {
                Singleton<BattleFieldCamera>.Instance.PauseAutoMove(false);
            }
        }
	}
	
	/// <summary>
	/// LateUpdate reads the camera's localPosition as Euler angles, so springing the position to
	/// targetEuler turns this object. Y is kept at this object's current yaw. Drags are locked
	/// until UnlockRotate.
	/// </summary>
	public void SetTarget(Vector3 targetEuler) {
		targetEuler.y = transform.localRotation.eulerAngles.y;
		SpringPosition.Begin(_mainCamera, targetEuler, 10);
		LockRotate();
	}
	
	
	/// <summary>
	/// Unhooks from the static collider, which outlives this instance.
	/// </summary>
	void OnDestroy() {
        if (_sceneColliderObj != null)
        {
		    UIEventListener.Get(_sceneColliderObj).onPress -= this.OnPressTerrain;
		    UIEventListener.Get(_sceneColliderObj).onDrag -= this.OnDragTerrain;
		    UIEventListener.Get(_sceneColliderObj).onClick -= this.OnClickTerrain;
        }
	}
	
	/// <summary>
	/// The ignore area scales 400 by 126 from a 960 by 640 screen; at 1920 by 1280 it becomes 800
	/// by 252 pixels.
	/// </summary>
	void Awake() {
		mLock = false;
		mPressed = false;
        _mRestrictSize = new Vector2((Screen.width / 960.0f) * 400, (Screen.height / 640.0f) * 126);
        _cos = 0.5f;
        _sin = 0.5f;
	}

    /// <summary>
    /// Setting UICamera.genericEventHandler to the collider makes NGUI also send it copies of other
    /// UI events.
    /// </summary>
    public void AllEnableDrag(bool enableGenericEventHandler)
    {
        if (enableGenericEventHandler)
        {
            UICamera.genericEventHandler = _sceneColliderObj;
        }
        else
        {
            UICamera.genericEventHandler = null;
        }
    }
    /// <summary>
    /// An existing "cameraRotate" object is returned as it is, with no rebinding and no change to
    /// genericEventHandler. The collider is static and built only once, as a 1024 by 1024 box 100
    /// units in front under "UI Root/Camera". The listeners use plain assignment, replacing
    /// whatever the collider held.
    /// </summary>
    public static CameraRotate CreateCameraRotate(bool enableGenericEventHandler)
    {
        var go = GameObject.Find("cameraRotate");
        CameraRotate cameraRotate = null;
        if (go != null)
        {
            cameraRotate = go.GetComponent<CameraRotate>();
            return cameraRotate;
        }
        go = new GameObject("cameraRotate");
        cameraRotate = go.AddComponent<CameraRotate>();
        cameraRotate._mainCamera = GameObject.Find("Main Camera");

        if (_sceneColliderObj == null)
        {
            _sceneColliderObj = new GameObject("SceneCollider");
            _sceneColliderObj.layer = LayerMask.NameToLayer("SceneCollider");
            _sceneColliderObj.transform.parent = GameObject.Find("UI Root/Camera").transform;
            _sceneColliderObj.transform.localPosition = new Vector3(0, 0, 100);
            _sceneColliderObj.transform.localScale = new Vector3(1024, 1024, 0);
            var box = _sceneColliderObj.AddComponent<BoxCollider>();
            box.center = Vector3.zero;
        }

        UIEventListener.Get(_sceneColliderObj).onPress = cameraRotate.OnPressTerrain;
        UIEventListener.Get(_sceneColliderObj).onDrag = cameraRotate.OnDragTerrain;
        UIEventListener.Get(_sceneColliderObj).onClick = cameraRotate.OnClickTerrain;
        cameraRotate.AllEnableDrag(enableGenericEventHandler);
        return cameraRotate;
    }
    public static void  SetActive(bool enable)
    {
        if (_sceneColliderObj != null)
        {
            _sceneColliderObj.SetActive(enable);
        }
    }
	
	public void UnlockRotate() {
		mLock = false;
	}

	/// <summary>
	/// Momentum above 0.1 on either axis is damped at strength 2. The camera moves only while not
	/// pressed, scaled by (0.5 - hold time) / 0.5: a 0.05 s flick keeps 0.9 of the step and a hold
	/// of 0.5 s or more keeps none. Out of bounds, it docks and damps again at strength 15.
	/// </summary>
	void Update() {
		
		
		if (Mathf.Abs(mMomentum.x) > 0.1f || Mathf.Abs(mMomentum.y) > 0.1f) {
			Vector3 v = NGUIMath.SpringDampen(ref mMomentum, 2.0f, RealTime.deltaTime);
			if (!mPressed) {

				Move(v * MoveScale * (0.5f - mDeltaTime) / 0.5f);
				if (!isInBounds()) {
					dock();
					NGUIMath.SpringDampen(ref mMomentum, 15.0f, RealTime.deltaTime);
				}
			}
		}
		else {
			mMomentum = Vector2.zero;
		}
	}
    /// <summary>
    /// Inclusive on both axes, in screen pixels.
    /// </summary>
    private bool CheckIfDragInsideChatContentRoot(Vector2 dragTouchPos)
    {
        return dragTouchPos.x <= _mRestrictSize.x && dragTouchPos.y <= _mRestrictSize.y;
    }

    /// <summary>
    /// Copies the battle clamp rectangle into the soft bounds, with rect y becoming world z. It
    /// also adds BattleFieldCameraArgs to the camera if missing and lowers the momentum cap to 10.
    /// </summary>
    public void SwitchToBattleSceneRect()
    {
        this.MaxMomentum = 10;
        this._atBattle = true;
        this.MoveScale = 0.5f;

        var camera = GameObject.Find("Main Camera").camera;
        var args = camera.gameObject.AddComponentIfNotExist<BattleFieldCameraArgs>();
        var rect = args.MRect;
        this.MinRotateX = rect.xMin;
        this.MaxRotateX = rect.xMax;
        this.MinRotateZ = rect.yMin;
        this.MaxRotateZ = rect.yMax;
    }

    /// <summary>
    /// Fixed main-scene bounds with a momentum cap of 30. _atBattle is left as it was.
    /// </summary>
    public void SwitchToMainSceneRect()
    {
        this.MaxMomentum = 30;
        this.MoveScale = 0.5f;
        this.MinRotateX = -150f;
        this.MaxRotateX = 400f;
        this.MinRotateZ = -450f;
        this.MaxRotateZ = 150f;
    }
}
