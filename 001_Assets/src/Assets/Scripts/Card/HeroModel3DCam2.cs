/*
 * Drives a hero model shown through a separate camera and lets the player spin or tap it.
 * ShowHero3DModel looks up the model resource in config and starts a load. The load callback
 * replaces any previous model, parents it under the camera's first child, collects its clip names
 * and raises MHeroCreated. Each frame Run reads mouse input: a press counts only when its ray hits
 * the model, a horizontal drag rotates the model, and a release without movement plays a random
 * clip and then returns to the first one.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Load;

public class HeroModel3DCam : MonoBehaviour
{
    /// <summary>
    /// Raised with no arguments once a loaded model has been placed and its clip list built.
    /// </summary>
    public static System.Action MHeroCreated; //模型创建完成
    /// <summary>
    /// Degrees per pixel per second of drag. For example, a 20-pixel horizontal step at a frame
    /// time of 0.02 turns the model by 20 * 50 * 0.02 = 20 degrees.
    /// </summary>
    const float MRotateSpeed = 50;
    /// <summary>
    /// Pixel threshold that separates a tap from a drag. It is also the smallest horizontal step
    /// that rotates the model.
    /// </summary>
    const float MMaxSpace = 5;

    public RenderTexture Model3DTexture;
    public Vector3 CamTargetPos = new Vector3(10000, 0, 0);

    /// <summary>
    /// Clip names in the order the Animation component enumerates them. Index 0 is the clip queued
    /// after every tap animation.
    /// </summary>
    List<string> _mModelAnisNameList = new List<string>();

    Transform _mCam3DTrans;
    Transform _mCurTrans;
    GameObject _mHeroModelObj;

    Vector3 _mMouseLastPos = new Vector3(-10000, 0, 0);
    Vector3 _mMouseCurPos = new Vector3(-10000, 0, 0);
    Vector3 _mMouseUpPos = new Vector3(-10000, 0, 0);

    /// <summary>
    /// Matches the list count after GetModelAnisNameList runs, and it bounds the random clip choice
    /// on a tap.
    /// </summary>
    int _mAniClipsCount;

    Animation _mCurAnimation;
    bool _mIsMouseMoved;
    bool _mIsMouseDown;
    /// <summary>
    /// Set once a drag step's ray has hit the model. After that, rotation continues for the rest of
    /// the press even when the ray hits some other collider. It is cleared on release.
    /// </summary>
    bool _mIsHitBoxBefore;

    void Awake()
    {
        FindObjs();
        AddDelegate();
        Init();
    }

    void FindObjs()
    {
        _mCurTrans = transform;
        // Init and InitHero3DObj both dereference this child, so it has to exist.
        _mCam3DTrans = _mCurTrans.FindChild("HeroModel3DCam");
    }

    void AddDelegate()
    {

    }

    public void Init()
    {
        // Runs from Awake, so CamTargetPos takes effect there only if it is set before the
        // component wakes. Calling Init later applies it again.
        _mCam3DTrans.position = CamTargetPos;
    }

    public void ShowHero3DModel(cfg.CardCfg heroCardCfg)
    {
        // The card's ModelId selects a HeroModelCfg entry, and its HeroModelResource names the
        // asset to load. The loaded asset arrives later in OnHero3DModelLoad.
        string heroModelResource = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(heroCardCfg.ModelId).HeroModelResource;
        LoadTask task = new LoadTask()
        {
            resource = heroModelResource,
            onLoaded = OnHero3DModelLoad
        };
        Singleton<Assets.Scripts.Load.LoadMgr>.Instance.Load(task);
    }

    void OnHero3DModelLoad(string res, object data, object context)
    {
        AssetBundle ab = data as AssetBundle;
        // Destroying the previous instance keeps only one model under the camera when the hero
        // changes.
        if (_mHeroModelObj != null) Destroy(_mHeroModelObj);
        _mHeroModelObj = Instantiate(ab.mainAsset as GameObject) as GameObject;
        InitHero3DObj();

        _mCurAnimation = null;
        _mCurAnimation = _mHeroModelObj.GetComponent<Animation>();
        GetModelAnisNameList(_mCurAnimation);
        if (MHeroCreated != null) MHeroCreated();
    }

    void InitHero3DObj()
    {
        // The model sits at the origin of the camera's first child with zero local rotation.
        _mHeroModelObj.transform.parent = _mCam3DTrans.GetChild(0);
        _mHeroModelObj.transform.localPosition = Vector3.zero;
        _mHeroModelObj.transform.localEulerAngles = Vector3.zero;
    }

    public void GetModelAnisNameList(Animation curAnimation)
    {
        _mModelAnisNameList.Clear();
        _mCurAnimation = curAnimation;

        _mAniClipsCount = 0;
        foreach (AnimationState state in curAnimation)
        {
            _mModelAnisNameList.Add(state.name);
            // Every clip except the first is set to play once, so the first clip, queued after it,
            // takes over when it ends. The first clip keeps its own wrap mode.
            if (_mAniClipsCount > 0)
            {
                curAnimation[state.name].wrapMode = WrapMode.Once;
            }
            _mAniClipsCount = _mAniClipsCount + 1;
        }
    }

    /// <summary>
    /// Cross-fades to the clip at index temp and queues clip 0 to follow it. Only 1, 2 and 3 are
    /// handled. With five clips, Random.Range(1, 5) can give 4, which reaches default and does
    /// nothing.
    /// </summary>
    void Animation_3DCam(int temp)
    {
        switch (temp)
        {
            case 1:
                {
                    string aniName = _mModelAnisNameList[1];
                    _mCurAnimation.CrossFade(aniName);
                    string aniNameNext = _mModelAnisNameList[0];
                    _mCurAnimation.PlayQueued(aniNameNext);
                }
                break;
            case 2:
                {
                    string aniName = _mModelAnisNameList[2];
                    _mCurAnimation.CrossFade(aniName);
                    string aniNameNext = _mModelAnisNameList[0];
                    _mCurAnimation.PlayQueued(aniNameNext);
                }
                break;
            case 3:
                {
                    string aniName = _mModelAnisNameList[3];
                    _mCurAnimation.CrossFade(aniName);
                    string aniNameNext = _mModelAnisNameList[0];
                    _mCurAnimation.PlayQueued(aniNameNext);
                }
                break;
            default:
                {                    
                        break;
                }
        }
    }

    void Update()
    {
        Run();
    }

    void Run()
    {
        // A press arms dragging and tapping only when a 200-unit ray from the UI camera hits a
        // collider whose parent has this object's name.
        if (Input.GetMouseButtonDown(0))
        {
            //鼠标按下后的坐标记录
            _mMouseLastPos = Input.mousePosition;
            _mMouseLastPos.z = 0;

            if (_mHeroModelObj != null)
            {
                Camera ngc = GameObject.Find("UI Root").transform.FindChild("Camera").GetComponent<Camera>();
                Ray ray = ngc.ScreenPointToRay(_mMouseLastPos);
                RaycastHit hit;
                bool isCollider = Physics.Raycast(ray, out hit, 200);
                if (isCollider && hit.collider.transform.parent.name.Equals(gameObject.name))
                {
                    _mIsMouseDown = true;
                }
                else
                {
                    _mIsMouseDown = false;
                }
            }
        }

        if (_mIsMouseDown)
        {
            _mMouseCurPos = Input.mousePosition;
            _mMouseCurPos.z = 0;

            Vector3 sub = _mMouseCurPos - _mMouseLastPos;
            // Drift within 5 pixels of the last recorded point leaves the moved flag as it was, so
            // movement past the threshold earlier in the same press still counts.
            if (sub.magnitude <= MMaxSpace)
            {
                if (!_mIsMouseMoved)
                {
                    _mIsMouseMoved = false;
                }
                else
                {
                    _mIsMouseMoved = true;
                }
            }
            else
            {
                // _mMouseLastPos advances only here. Small per-frame moves therefore add up until
                // the distance from the last recorded point passes 5 pixels, and then they rotate
                // the model in one step.
                _mIsMouseMoved = true;

                if (_mHeroModelObj != null)
                {
                    Camera ngc = GameObject.Find("UI Root").transform.FindChild("Camera").GetComponent<Camera>();
                    Ray ray = ngc.ScreenPointToRay(_mMouseCurPos);
                    RaycastHit hit;
                    bool isCollider = Physics.Raycast(ray, out hit, 200);
                    if (isCollider)
                    {
                        if (hit.collider.transform.parent.name.Equals(gameObject.name) || _mIsHitBoxBefore == true)
                        {
                            if (_mIsHitBoxBefore == false)
                            {
                                _mIsHitBoxBefore = true;
                            }
                            float moveX = sub.x;
                            if (Mathf.Abs(moveX) > MMaxSpace)
                            {
                                _mHeroModelObj.transform.Rotate(Vector3.up, -moveX * MRotateSpeed * Time.deltaTime, Space.World);
                            }
                        }
                    }

                    _mMouseLastPos = _mMouseCurPos;
                }
            }
        }

        // Release ends the press whether or not it counts as a tap, and it clears all three flags.
        if (_mIsMouseDown && Input.GetMouseButtonUp(0))
        {
            if (!_mIsMouseMoved)
            {
                //鼠标开始点击
                _mMouseUpPos = Input.mousePosition;
                Vector3 sub = _mMouseUpPos - _mMouseLastPos;
                // Measured from the press point. A release exactly 5 pixels away, for example from
                // (100,100) to (103,104), is not a drag (5 <= 5) and not a tap (5 is not < 5), so
                // nothing plays.
                if (sub.magnitude < MMaxSpace)
                {
                    if (_mHeroModelObj != null)
                    {
                        Camera ngc = GameObject.Find("UI Root").transform.FindChild("Camera").GetComponent<Camera>();
                        Vector3 tempPos = _mMouseLastPos;
                        tempPos.z = 0;
                        Ray ray = ngc.ScreenPointToRay(tempPos);
                        RaycastHit hit;
                        bool isCollider = Physics.Raycast(ray, out hit, 200);
                        // The tap must land on the model again. The integer Random.Range excludes
                        // its upper bound, so the pick runs from 1 to the clip count minus 1 and
                        // never chooses clip 0.
                        if (isCollider && hit.collider.transform.parent.name.Equals(gameObject.name))
                        {
                            Animation_3DCam(Random.Range(1, _mAniClipsCount));
                        }
                    }
                }
            }
            _mIsMouseDown = false;
            _mIsMouseMoved = false;
            _mIsHitBoxBefore = false;
        }
    }

    void OnDestroy()
    {
        RemoveDelegate();
    }

    void RemoveDelegate()
    {

    }
}
