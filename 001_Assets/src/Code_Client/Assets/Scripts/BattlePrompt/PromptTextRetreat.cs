/*
 * Shows a retreat prompt over an army on the UI layer. The army's world position is projected
 * through the battle camera to the screen, raised 20 pixels, then mapped back into the UI camera's
 * world space. Init restarts the alpha and scale tweens on the Text and Bk children. It hooks the
 * finish callback on Bk's alpha tween, subscribes to fight end and snaps the prompt over the army.
 * When that tween finishes, the prompt unsubscribes and hands itself back to PromptTextRetreatMgr;
 * fight end and destruction only unsubscribe.
 */
using Assets.Scripts.UI;
using UnityEngine;
using Assets.Scripts.BattleView;

namespace Assets.Scripts.BattlePrompt
{
    public class PromptTextRetreat : MonoBehaviour
    {
		private Camera _mainCamera;
		private Camera _uiCamera;
        private GameObject _textGo;
        private GameObject _bkGo;
        public long Id { get; private set; }
		/// <summary>
		/// Screen-space offset in pixels, added after projection, so the lift stays the same at any
		/// camera distance.
		/// </summary>
		private static readonly Vector3 DeltaPosition = new Vector3(0, 20.0f, 0);
        
        public void Awake()
        {
            _uiCamera = ViewManager.GetInstance().uiCamera.camera;
			_mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
            // Requires children named "Text" and "Bk"; if one is missing, Find returns null and
            // reading gameObject throws.
            _textGo = transform.Find("Text").gameObject;
            _bkGo = transform.Find("Bk").gameObject;
        }


		protected Vector3 GetScreenPosition(Vector3 vWorldPos)
		{
			// The depth from WorldToScreenPoint is kept in z, so the UI camera unprojects at that
			// same depth.
			Vector3 vScreenPos = _mainCamera.WorldToScreenPoint(vWorldPos) + DeltaPosition;
			return _uiCamera.ScreenToWorldPoint(vScreenPos);
		}

		//构造函数
        public void Init(long id)
        {
			_mainCamera = Singleton<BattleFieldCamera>.Instance.MainCamera;
            Id = id;
            TweenAlpha ta = _textGo.GetComponent<TweenAlpha>();
            TweenScale ts = _textGo.GetComponent<TweenScale>();
            // Rewinding before enabling makes a reused pooled instance replay its fade and scale
            // from the start.
            ta.ResetToBeginning();
            ts.ResetToBeginning();
            ta.enabled = true;
            ts.enabled = true;

            // ta now refers to Bk's alpha tween, so the finish callback below fires when the
            // background fade ends.
            ta = _bkGo.GetComponent<TweenAlpha>();
            ts = _bkGo.GetComponent<TweenScale>();
            ta.ResetToBeginning();
            ts.ResetToBeginning();
            ta.enabled = true;
            ts.enabled = true;            

			//注册消息监听事件
			ta.SetOnFinished(OnFinish);
			ArmyView3D view = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(Id);
			// Each Init subscribes again; OnFinish removes the handler before pooling, so a reused
			// instance is not left with two subscriptions.
			BattleEvent.OnFightEnd += OnFightEnd;

            OnBattleFieldCameraPositionChanged();
        }

		//事件注册处理函数
		//单位位置改变
		protected void OnArmyPositionChanged(long id, Vector3 pos)
		{
			transform.position = GetScreenPosition(pos);
		}

		//镜头位置更新
		protected void OnBattleFieldCameraPositionChanged()
		{
			ArmyView3D view = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(Id);
			// With no view for this id, the error is logged and the prompt keeps its previous
			// position.
			if (view == null)
			{
				GameDebug.LogError("--->PromptTextRetreat.OnBattleFieldCameraPositionChanged. armyView3D is NULL!");
				return;
			}
			transform.position = GetScreenPosition(view.Position);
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
			Singleton<PromptTextRetreatMgr>.Instance.Push(this);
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
