/*
 * Spins the object this component sits on about the world up axis. Each Update first handles
 * left-mouse input that did not start over an NGUI widget. Holding the button turns the object
 * directly with horizontal mouse movement. Releasing it turns the drag into an AngularSpeed that
 * Update brings back to zero at Acceleration degrees per second squared. Separately, once 30
 * seconds of frame time have built up since Start, AngularSpeed is set to DefaultSpeed a single
 * time. Ins exposes the live instance between Awake and OnDestroy.
 */
using UnityEngine;
using Assets.Scripts.Public;
using Assets.Scripts.BattleView;
using Assets.Scripts.UI;

//主界面镜头旋转
public class MainRotateCamera : MonoBehaviour
{
    private const float DefaultSpeed = 1f;//默认转动速度
    private const float MinDeltaTime = 0.05f;//最小的判断时间
    private const float MaxDeltaTime = 0.3f;//最大的判断时间
    private const float StartRotateTime = 30f;//开始旋转时间
    private const float maxSpeed = 200f;//最大速度
    public float AngularSpeed = 0;//角速度

    private float _pressTime = 0;//当前时间

    [HideInInspector]
    public static MainRotateCamera Ins = null;

    public Transform ScenceTran
    {
        get
        {
            return transform;
        }
    }
    public float Parameter = 5f;//参数
    public float Acceleration = 100f;//加速度

    private Vector3 _mousePosition;//鼠标点下点坐标
    private Vector3 _mousePositionTmp;//上一帧的鼠标坐标
    private bool _needPressDrag = false;//是否需要继续移动,之前是属于拖拽移动
    private float _deltaTotalTime;//经过的总时间
    private bool _startRotate;//是否开始转动
    
    private bool _processFlag = false;//记录是否点击

    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        Reset();
        _deltaTotalTime = 0;
    }

    void OnDestroy()
    {
        Ins = null;
    }

    void Update()
    {        
        Process();
        if (!_startRotate)
        {
            _deltaTotalTime += Time.deltaTime;
            if (_deltaTotalTime > StartRotateTime)
            {
                _startRotate = true;
                AngularSpeed = DefaultSpeed;
            }
        }
        //是否属于拖拽之后的移动
        if (_needPressDrag)
        {
            // Decay runs only while a fling is active. Whichever side of zero the speed starts on,
            // it is clamped at zero when it would cross, which also ends the fling.
            if (AngularSpeed > 0)
            {
                AngularSpeed -= Time.deltaTime * Acceleration;
                if (AngularSpeed < 0)
                {
                    AngularSpeed = 0;
                    _needPressDrag = false;
                }
            }
            if (AngularSpeed < 0)
            {
                AngularSpeed += Time.deltaTime * Acceleration;
                if (AngularSpeed > 0)
                {
                    AngularSpeed = 0;
                    _needPressDrag = false;
                }
            } 
        }
        transform.Rotate(Vector3.up, AngularSpeed * Time.deltaTime);
    }

    public void Reset()
    {
        //角速度归始
        AngularSpeed = 0;
        //不要移动
        _needPressDrag = false;

        //记录系统时间
        _pressTime = Time.time;
    }


    /// <summary>
    /// Disabling stops Update, and Reset clears the fling so it does not carry on when the
    /// component is re-enabled.
    /// </summary>
    public void Actived(bool isActive)
    {
        enabled = isActive;
        if (!enabled)
        {
            Reset();
        }
    }

    /// <summary>
    /// 鼠标事件处理
    /// </summary>
    private void Process()
    {
        if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject == null)
        {
            //点击时间
            _pressTime = Time.time;
            //重新拖拽
            AngularSpeed = 0;
            //记录下鼠标位置
            _mousePosition = Input.mousePosition;
            _mousePositionTmp = Input.mousePosition;

            // Marks that this press began off the UI; the hold and release branches only act on
            // such presses.
            _processFlag = true;
        }
       
        if (Input.GetMouseButton(0) && UICamera.hoveredObject == null && _processFlag)
        {
            // Turn per frame comes from horizontal movement: moving the mouse 50 px left with
            // Parameter 5 turns the object 10 degrees.
            float deltaX = (_mousePositionTmp.x - Input.mousePosition.x) / Parameter;
            transform.Rotate(Vector3.up, deltaX);
            _mousePositionTmp = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0) && _processFlag && UICamera.hoveredObject == null)
        {
            _processFlag = false;
            _needPressDrag = true;

            // Press duration is kept between 0.05 and 0.3 s, so very short taps do not divide by a
            // tiny time and long holds count as 0.3 s.
            float deltaTime = Time.time - _pressTime;
            if (deltaTime > MaxDeltaTime)
            {
                deltaTime = MaxDeltaTime;
            }
            if (deltaTime < MinDeltaTime)
            {
                deltaTime = MinDeltaTime;
            }
            Vector3 nowTime = Input.mousePosition;
            // Uses the whole press-to-release distance. A 100 px leftward drag in 0.2 s with
            // Parameter 5 gives 100/(0.2*5)/2 = 50, so AngularSpeed becomes 51 and, at
            // Acceleration 100, stops after about half a second.
            float speed = (_mousePosition - nowTime).x / (deltaTime * Parameter)/2;
            if (speed > 0)
            {
                if (speed > maxSpeed)
                {
                    speed = maxSpeed;
                }
                AngularSpeed = speed + DefaultSpeed;
            }
            else
            {
                if (speed < -1 * maxSpeed)
                {
                    speed = -1 * maxSpeed;
                }
                AngularSpeed = speed - DefaultSpeed;
            }

            // A release within 10 px of the press point counts as a click and cancels the fling.
            if ((Input.mousePosition - _mousePosition).magnitude < 10f)
            {
                Reset();
            }
        }
    }
}
