/*
 * Guide step for rotating the main UI. Its args give a target angle, an optional rule type, and an
 * optional building name with a mark position. The gMainUIRotate view is shown after these args
 * are decoded. IsNearTargetValue compares an angle with the main rotate camera's current y
 * rotation.
 */
using UnityEngine;

namespace Assets.Scripts.Guide
{
    public class GBehaRotateMainUI : GuideBehavior
    {

        /// <summary>
        /// 转动的最终角度
        /// </summary>
        private float _targetAngle;
        public float TargetAngle { get { return _targetAngle; } set { _targetAngle = value; } }

        /// <summary>
        /// 引导事件结束的判定规则
        /// </summary>
        private eGBRotateArgType _type;
        public eGBRotateArgType ArgType { get { return _type; } set { _type = value; } }

        /// <summary>
        /// 指引建筑物的名字
        /// </summary>
        private string _buidingName;
        public string BuidingName { get { return _buidingName; } }

        /// <summary>
        /// Tolerance in degrees used by IsNearTargetValue.
        /// </summary>
        private float _factorAngle = 5F;

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gMainUIRotate, this);
        }

        protected override void DecodeInputArgs()
        {
            float.TryParse(Args[0], out _targetAngle);
            if (Args.Count >= 2)
            {
                int type = 0;
                int.TryParse(Args[1], out type);
                _type = (eGBRotateArgType)type;
            }
            if (Args.Count >= 3)
            {
                // The format is "name@x#y"; for example, "Tower@120#-40" gives the name "Tower"
                // and MarkPos (120, -40). Without an "@", only the name is set.
                string[] typeStr = Args[2].Split('@');
                _buidingName = typeStr[0];
                if (typeStr.Length >= 2)
                {
                    string[] PosStr = typeStr[1].Split('#');
                    if (PosStr.Length != 2)
                        GameDebug.LogError("DecodeInputArgs--------> Mark Position Args Error!! " + _cfgIDErrorMsg);
                    float.TryParse(PosStr[0], out _markPos.x);
                    float.TryParse(PosStr[1], out _markPos.y);
                }
            }
        }

        public bool IsNearTargetValue(float finalAngle)
        {
            // This is a plain absolute difference with no wrap-around: 90 against 87 gives 3,
            // which is within 5, but 359 against 1 gives 358, which is not near.
            float f = (finalAngle - MainRotateCamera.Ins.transform.localEulerAngles.y);
            if (f < 0F) { f = -f; }
            return f < _factorAngle ? true : false;
        }
        private Vector2 _markPos = Vector2.zero;
        public Vector2 MarkPos { get { return _markPos; } }
    }
}
