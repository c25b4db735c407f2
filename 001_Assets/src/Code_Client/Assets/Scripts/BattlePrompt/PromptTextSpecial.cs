/*
 * Shows a floating special prompt whose component sits on a child of a pooled parent; placing the
 * prompt moves that parent. Init sets the label text and restarts the alpha, position and scale
 * tweens on this object. It hooks the finish callback, subscribes to fight end and snaps the
 * parent over the army. Placement projects the army's world position through the battle camera to
 * the screen, adds 35 pixels and maps it into UI world space. It then raises the parent's local y
 * by OffsetHight and zeroes its local z. On finish the prompt unsubscribes and is returned to
 * PromptTextSpecialMgr, which parks the parent.
 */
using Assets.Scripts.BattleView;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BattlePrompt
{
    public class PromptTextSpecial : MonoBehaviour
    {
        private const float Duration = 0.5f;
        //创建时的高度偏移
        public float OffsetHight;
        //父物体
        private Transform _parentTransform;
		private Camera _mainCamera;
		private Camera _uiCamera;
		/// <summary>
		/// Screen-space lift in pixels, applied before unprojecting through the UI camera.
		/// </summary>
		private static readonly Vector3 DeltaPosition = new Vector3(0, 35.0f, 0);
		private static readonly Vector3 TargetPosition = new Vector3(0, 60.0f, 0);
		private static readonly Vector3 TargetPositionLeft = new Vector3(-120.0f, 120.0f, 0);
		private static readonly Vector3 TargetPositionRight = new Vector3(120.0f, 120.0f, 0);
        public long Id { get; private set; }

        public UIFont Yellow;
        public UIFont Red;
        public UIFont Green;
        public UIFont Blue;
        public UIFont DullRed;

        public GameObject GoText;
        public GameObject GoBk;

        public GameObject GetParent()
        {
            return _parentTransform.gameObject;
        }

        public void Awake()
        {
            // The parent is captured once here, so GetParent and all placement depend on this
            // object being created under its pooled parent.
            _parentTransform = this.gameObject.transform.parent;
            _uiCamera = ViewManager.GetInstance().uiCamera.camera;
			_mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
        }

        protected Vector3 GetScreenPosition(Vector3 vWorldPos)
		{
			Vector3 vScreenPos = _mainCamera.WorldToScreenPoint(vWorldPos) + DeltaPosition;
			return _uiCamera.ScreenToWorldPoint(vScreenPos);
		}

        //构造函数
        public virtual void Init(long id, string text, PromptText.FontType type)
        {
			_mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
            Id = id;
            OffsetHight = 0;

            UILabel label = GoText.GetComponent<UILabel>();
            label.text = text;

            // These tweens sit on this object, not on GoText, so they animate the text and
            // background together.
            TweenAlpha ta = this.GetComponent<TweenAlpha>();
            TweenPosition tp = this.GetComponent<TweenPosition>();
            TweenScale ts = this.GetComponent<TweenScale>();

            ta.ResetToBeginning();
            tp.ResetToBeginning();
            ts.ResetToBeginning();

            ta.enabled = true;
            tp.enabled = true;
            ts.enabled = true;

			//注册消息监听事件
			ta.SetOnFinished(OnFinish);
			// Paired with the removal in OnFinish, so each pooled reuse holds one subscription at
			// a time.
			BattleEvent.OnFightEnd += OnFightEnd;

            OnBattleFieldCameraPositionChanged();
        }

        //事件注册处理函数
        //单位位置改变
        protected void OnArmyPositionChanged(long id, Vector3 pos)
        {
			_parentTransform.position = GetScreenPosition(pos);
			Vector3 localPos = _parentTransform.localPosition;
			// Example: the projected local y is 100 and OffsetHight is 15, so the parent ends at
			// local y 115; zeroing z keeps it in the UI plane.
			localPos.y += OffsetHight;
			localPos.z = 0;
            _parentTransform.localPosition = localPos;
        }

		//镜头位置更新
		protected void OnBattleFieldCameraPositionChanged()
		{
		    ArmyView3D view = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(Id);
		    if (view == null)
		        return;

            _parentTransform.position = GetScreenPosition(view.Position);
            Vector3 localPos = _parentTransform.localPosition;
            localPos.y += OffsetHight;
            localPos.z = 0;
            _parentTransform.localPosition = localPos;
		}

        //单位死亡，战斗结束
        protected void OnFightEnd()
        {
            this.Unsubscribe();
        }

        //推入堆栈做缓存
        protected void OnFinish()
        {
            this.Unsubscribe();
            // The manager pools the parent from GetParent, not this child.
            Singleton<PromptTextSpecialMgr>.Instance.Push(this);
        }

        public void Unsubscribe()
        {
            //取消消息监听
            BattleEvent.OnFightEnd -= OnFightEnd;
        }

        //析构函数
        public void OnDestroy()
        {
            Unsubscribe();
        }
    }
}
