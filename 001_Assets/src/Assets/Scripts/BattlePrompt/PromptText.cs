/*
 * Shows a floating battle text over an army and recycles itself. Init sets the text and a bitmap
 * font, restarts the alpha, position and scale tweens, subscribes to the fight-end event and
 * places the parent transform above the army's 3D view. Placement maps the army's world position
 * through the battlefield camera to a screen point, then back through the UI camera. When the
 * alpha tween finishes, OnFinish drops the subscription and pushes the instance back to
 * PromptTextMgr for reuse. Awake must run first, since Init uses the parent and tweens cached
 * there.
 */
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BattlePrompt
{
    public class PromptText : MonoBehaviour
    {
        /// <summary>
        /// Selects which of the five UIFont fields Init gives the label; only Green, Red and Yellow
        /// also retarget the position tween.
        /// </summary>
        public enum FontType
        {
            Yellow,
            Red,
            Green,
            Blue,
            DullRed,
        }

        private static readonly Vector3 DeltaPosition = new Vector3(0, 35, 0);
        private static readonly Vector3 TargetPosition = new Vector3(0, 60, 0);
        private static readonly Vector3 TargetPositionLeft = new Vector3(-120, 120, 0);
        private static readonly Vector3 TargetPositionRight = new Vector3(120, 120, 0);
        private const float Duration = 0.5f;

        public long Id { get; private set; }
        /// <summary>
        /// Extra height in the parent's local space, added after each placement; Init resets it to
        /// 0.
        /// </summary>
        public float OffsetHight;

        private Transform _parentTransform;
        private Camera _mainCamera; //战场3D相机
        private Camera _uiCamera; //UI3D相机
        public UIFont Yellow;
        public UIFont Red;
        public UIFont Green;
        public UIFont Blue;
        public UIFont DullRed;
        private TweenAlpha _tweenAlpha;
        private TweenPosition _tweenPosition;
        private TweenScale _tweenScale;

        public GameObject GetParent()
        {
            return _parentTransform.gameObject;
        }


        public void Awake()
        {
            _parentTransform = gameObject.transform.parent; //由于采用对象池, 所以这里不用初始化父物体, 所以须把每次初始化物体位置的操作独立出来
            _uiCamera = ViewManager.GetInstance().uiCamera.camera;
            _mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
            _tweenAlpha = GetComponent<TweenAlpha>();
            _tweenPosition = GetComponent<TweenPosition>();
            _tweenScale = GetComponent<TweenScale>();
        }

        /// <summary>
        /// DeltaPosition is added in screen pixels. Example: a world point that projects to (400,
        /// 300, 12) becomes (400, 335, 12), which the UI camera turns back into a world position.
        /// The 12 is the battlefield camera's depth, so callers zero local z afterwards.
        /// </summary>
        protected Vector3 GetScreenPosition(Vector3 vWorldPos)
        {
            //3D相机世界坐标到3D相机的屏幕坐标变换
            var v3Pos = this._mainCamera.WorldToScreenPoint(vWorldPos) + DeltaPosition;
            return _uiCamera.ScreenToWorldPoint(v3Pos);
        }

        public virtual void Init(long id, string text, FontType type)
        {
            var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(id);
            // When the setting disables soldier blood, a prompt for an army with a non-zero
            // SoliderId returns here, before the label, tweens or event subscription are touched.
            if (Singleton<Assets.Scripts.Setting.Settings>.Instance.DisableSoliderBlood&&army.SoliderId!=0)
            {
                return;
            }
            _mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
            Id = id;
            OffsetHight = 0;
            var label = GetComponent<UILabel>();
            label.text = text;
            switch (type)
            {
                case FontType.Green:
                    {
                        label.bitmapFont = Green;
                        
                        _tweenPosition.to = TargetPosition;
                        _tweenPosition.duration = Duration;
                        _tweenAlpha.duration = Duration;
                        break;
                    }
                case FontType.Red:
                    {
                        label.bitmapFont = Red;

                        _tweenPosition.to = TargetPosition;
                        _tweenPosition.duration = Duration;
                        _tweenAlpha.duration = Duration;
                        break;
                    }
                case FontType.Yellow:
                    {
                        label.bitmapFont = Yellow;

                        _tweenPosition.to = TargetPosition;
                        _tweenPosition.duration = Duration;
                        _tweenAlpha.duration = Duration;
                        break;
                    }
                // Blue and DullRed only swap the font, so the position and alpha tweens keep
                // whatever target and duration they already had.
                case FontType.Blue:
                    {
                        label.bitmapFont = Blue;
                        break;
                    }
                case FontType.DullRed:
                    {
                        label.bitmapFont = DullRed;
                        break;
                    }
            }

            // Resetting before enabling restarts each tween from its start values; a reused prompt
            // would otherwise resume from where its tweens last stopped.
            _tweenAlpha.ResetToBeginning();
            _tweenPosition.ResetToBeginning();
            _tweenScale.ResetToBeginning();
            _tweenAlpha.enabled = true;
            _tweenPosition.enabled = true;
            _tweenScale.enabled = true;
            _tweenAlpha.SetOnFinished(OnFinish);
         
            // Each Init adds one handler and Unsubscribe removes one. Both finish and destroy go
            // through Unsubscribe, which keeps a single handler per live use.
            BattleEvent.OnFightEnd += OnFightEnd;

            OnBattleFieldCameraPositionChanged();
            Singleton<PromptTextMgr>.Instance.AjustPromptGroup(Id);
        }

        protected void OnArmyPositionChanged(long id, Vector3 pos)
        {
            // Same steps as the camera-change handler, but it starts from a given world position.
            // Local z is zeroed because the screen point carried the battlefield camera's depth
            // into the UI conversion.
            _parentTransform.position = GetScreenPosition(pos);
            var localPos = _parentTransform.localPosition;
            localPos.y += OffsetHight;
            localPos.z = 0;
            _parentTransform.localPosition = localPos;
        }

        protected void OnBattleFieldCameraPositionChanged()
        {
            // If the army has no 3D view, the parent stays where it was.
            var view = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(Id);
            if (view == null)
                return;
            _parentTransform.position = GetScreenPosition(view.Position);
            var localPos = _parentTransform.localPosition;
            localPos.y += OffsetHight;
            localPos.z = 0;
            _parentTransform.localPosition = localPos;
        }

        protected void OnFightEnd()
        {
         
            Unsubscribe();
        }

        /// <summary>
        /// Unsubscribing before Push keeps the pooled instance from reacting to a fight end while
        /// idle.
        /// </summary>
        protected void OnFinish()
        {
           
            Unsubscribe();
            Singleton<PromptTextMgr>.Instance.Push(this);
        }

        public void Unsubscribe()
        {
            BattleEvent.OnFightEnd -= OnFightEnd;
        }

        public void OnDestroy()
        {
            Unsubscribe();
        }
    }
}
