using UnityEngine;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Country.View;

namespace Assets.Scripts.Guide
{
    public class Guide_B02_RotateMain : GuideView
    {
        GBehaRotateMainUI _myBehavior;           

        GameObject _tips;
        UILabel _txtTips;
        GameObject _leftArrow;
        GameObject _rightArrow;
        GameObject _TipsMsg;
        GameObject _TipsFrame;

        bool _isTakeOver;
        float Acceleration = 40f;//加速度
        float AngularSpeed;//角速度
        float _pressTime;
        Vector3 _mousePosition;
        Vector3 _mousePositionTmp;

        bool _needPressDrag;
        bool _processFlag;
        EventCenter.OnStrEvent _ReachAngleDelegate;

        protected override void OnAwake()
        {
            _tips = PublicFunExt.FindChildGameObject(transform, "Tips");
            _txtTips = PublicFunExt.FindChildGameObject(_tips, "txt_Tips").GetComponent<UILabel>();
            _leftArrow = PublicFunExt.FindChildGameObject(transform, "LeftArrow");
            _rightArrow = PublicFunExt.FindChildGameObject(transform, "RightArrow");
            _TipsMsg = PublicFunExt.FindChildGameObject(transform, "TipsMsg");
            _TipsFrame = PublicFunExt.FindChildGameObject(_TipsMsg, "TipsFrame");

            _leftArrow.SetActive(false);
            _rightArrow.SetActive(false);
            _tips.SetActive(false);
            _TipsMsg.SetActive(false);
        }


        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);
            MainRotateCamera.Ins.Actived(false);

            if (_viewBehavior != null)
                _myBehavior = _viewBehavior as GBehaRotateMainUI;
            else
                GameDebug.LogError("No Behavior Contorl Script!!!");


            switch (_myBehavior.ArgType)
            {
                case eGBRotateArgType.Default:
                    HandleDefaultType(_myBehavior.TargetAngle);
                    break;
                case eGBRotateArgType.Delta:
                    HandleDetlaType(_myBehavior.TargetAngle);
                    break;
                default:
                    break;
            }
        }


        void Update()
        {
            if (_isTakeOver)
                TakeOverMainRotateCamera();
        }


        void FixedUpdate()
        {
        }

        public void HandleDefaultType(float targetAngle)//目标角度
        {
            _ReachAngleDelegate = OnReachAngle;
            if (_myBehavior.IsNearTargetValue(targetAngle))
            {
                _isTakeOver = false;
                _ReachAngleDelegate(null, null);
            }
            else
            {
                float hd = DiffBetweenCircleDegrees(MainRotateCamera.Ins.transform.localEulerAngles.y, targetAngle);
                string direct = string.Empty;
                if (hd > 180)
                {
                    _rightArrow.SetActive(true);
                    direct = "右";
                }
                else
                {
                    _leftArrow.SetActive(true);
                    direct = "左";
                }
                _tips.SetActive(true);
                _txtTips.text = string.Format("请向{0}滑动", direct);
            }
            _isTakeOver = true;
        }

        public void HandleDetlaType(float targetAngle)//目标角度差值
        { }

        void TakeOverMainRotateCamera()
        { 
            MainRotateCamera.Ins.transform.localEulerAngles = new Vector3(0, _myBehavior.TargetAngle, 0);
            _isTakeOver = false;
            _ReachAngleDelegate(null, null);

        }

        void OnReachAngle(string name, object data)
        {
            //camera转动结束，开始标记
            _TipsFrame.transform.localPosition = _myBehavior.MarkPos;

            _TipsMsg.SetActive(true);
            _tips.SetActive(false);
            _leftArrow.SetActive(false);
            _rightArrow.SetActive(false);

            UIEventListener.Get(_TipsFrame).onClick = OnClickFrame;
        }

        void OnClickFrame(GameObject go)
        {
            if (string.IsNullOrEmpty(_myBehavior.BuidingName))
            {
                GameDebug.LogError("OnClickFrame--------> Can't Find Buiding Name!! " + _myBehavior._cfgIDErrorMsg);
                return;
            }

            MainUIPanel mainUIPanel = Assets.Scripts.UI.ViewManager.Ins.GetView<MainUIPanel>();

            if (mainUIPanel == null)
            {
                GameDebug.LogError("OnClickFrame--------> Can't Find MainUIPanel View!! " + _myBehavior._cfgIDErrorMsg);
                return;
            }

            Singleton<EventCenter>.Instance.AddListener(EventCenter.GetEventCode(eCodeType.ClickMainBuilding,
                _myBehavior.BuidingName), OnClickBuildingFinish);

            Assets.Scripts.UI.ViewManager.Ins.HideView<MainUIPanel>();

            GameObject go2 = PublicFunExt.FindChildGameObject(mainUIPanel.ColliderRoot, _myBehavior.BuidingName);
            mainUIPanel.BuildingBaseInfos[_myBehavior.BuidingName](go2);
        }

        void OnClickBuildingFinish(string name, object arg)
        {
            GameObject go = arg as GameObject;
            if (go.name != _myBehavior.BuidingName)
            {
                GameDebug.LogError("OnClickBuildingFinish--------> Can't Match Buiding Name!! " + _myBehavior._cfgIDErrorMsg);
            }

            Singleton<EventCenter>.Instance.RemoveListener(EventCenter.GetEventCode(eCodeType.ClickMainBuilding,
                _myBehavior.BuidingName), OnClickBuildingFinish);

            _myBehavior.FinsihThis();
        }

        #region 标准弧度角与自定义弧度角之间的转换
        float Percent2Degree(float percent)//圆弧百分比到角度值转换
        {
            percent = OnlyGetfloat(percent);
            float deg = percent * 360;
            return deg;
        }

        float Percent2CircleDegree(float percent)//圆弧百分比到圆弧角度值转换
        {
            float per = OnlyGetfloat(percent);
            if (per == 0.5f)
            {
                per = -per;
            }
            float deg = per * 360;
            return deg;
        }

        float Degree2Precent(float degree)//角度值到圆弧百分比转换
        {
            float Percent = degree / 360;
            Percent = OnlyGetfloat(Percent);
            return Percent;
        }

        float GetDegreeAfterAdd(float curCircleDegree, float degree)//两个圆弧角加后的再归一后的角度
        {
            float per;
            if (curCircleDegree < 0)
            {
                per = 1 - Degree2Precent(curCircleDegree);
            }
            else
            {
                per = Degree2Precent(curCircleDegree);
            }
            float sum = per + Degree2Precent(degree);
            sum = OnlyGetfloat(sum);
            if (sum >= 0.5)
            {
                sum = 1 - sum;
                sum = -sum;
            }
            float Degr = sum * 360;
            return Degr;
        }

        float DiffBetweenCircleDegrees(float curCircleDegree, float targetCircleDegree)//两个圆弧角的差值角
        {
            float sum;
            float tr = Degree2Precent(targetCircleDegree);
            if (tr < 0)
            {
                tr = 1 + tr;
            }
            float cr = Degree2Precent(curCircleDegree);
            if (cr < 0)
            {
                cr = 1 + cr;
            }
            sum = tr - cr;
            return sum * 360;
        }

        float OnlyGetfloat(float value)
        {
            if (Mathf.Abs(value) > 1)
            {
                int a = (int)value;
                value = value - a;
            }
            return value;
        }

        #endregion
    }
}
