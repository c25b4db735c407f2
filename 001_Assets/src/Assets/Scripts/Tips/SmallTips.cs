/*
 * Shows a short-lived text bubble. Show writes the text, sizes the background to the label, gives
 * the background a new BoxCollider, and removes the bubble when that background is clicked or
 * after three seconds, whichever comes first. Awake caches the label and background under the
 * Position child, so Show only works after Awake has run. OnDestroy unhooks the click handler.
 */
using UnityEngine;

namespace Assets.Scripts.Tips
{
    public class SmallTips : MonoBehaviour
    {
        /// <summary>
        /// Seconds before the Invoke started in Show calls DestroySelf.
        /// </summary>
        private const float MDestroyTime = 3f;
        private GameObject _mPositionObj;
        private UILabel _mTextLabel;
        private UISprite _mBkSprite;


        #region monobehaviour Methods  
        void Awake()
        {
            FindObjs();
        }
        //========================================================================================================
        private void FindObjs()
        {
            _mPositionObj = transform.Find("Position").gameObject;
            _mTextLabel = transform.Find("Position/Text").GetComponent<UILabel>();
            _mBkSprite = transform.Find("Position/BK").GetComponent<UISprite>();
        }

        void Start()
        {

        }
        #endregion

        #region classes methods
        public void Show(string text)
        {
            Assets.Scripts.UI.View.SetLabelText(_mTextLabel.gameObject, text);
            // The background is sized first because the collider built next takes its size from
            // the background sprite.
            SetBkHeight();
            AddBkCollider();
            UIEventListener uiEventListener = UIEventListener.Get(_mBkSprite.gameObject);
            // Each call to Show adds another click handler and schedules another DestroySelf.
            uiEventListener.onClick += OnClickBk;
            // Invoke finds the method by its name string, so DestroySelf must keep this name.
            Invoke("DestroySelf", MDestroyTime);
        }
        private void OnClickBk(GameObject clickBk)
        {
            UnityEngine.Debug.LogError("OnClickBk");
            Main.DestroyImmediate1(gameObject);
        }
        private void DestroySelf()
        {
            Main.DestroyImmediate1(gameObject);
        }
        //========================================================================================================
        /// <summary>
        /// 设置文字背景图的高度
        /// </summary>
        private void SetBkHeight()
        {
            // The background is 20 units taller than the label, e.g. a label 40 high gives a
            // background 60 high.
            _mBkSprite.height = _mTextLabel.height + 20;
        }
        //========================================================================================================
        private void AddBkCollider()
        {
            // Any existing collider is removed first so that only one remains on the background.
            if (_mBkSprite.gameObject.GetComponent<BoxCollider>() != null)
            {
                Main.DestroyImmediate1(_mBkSprite.gameObject.GetComponent<BoxCollider>());
            }
            _mBkSprite.autoResizeBoxCollider = true;
            BoxCollider bkBoxCollider = _mBkSprite.gameObject.AddComponent<BoxCollider>();
            _mBkSprite.autoResizeBoxCollider = false;
            // The size is set explicitly from the background sprite's width and height, and the
            // center is moved to z -20.
            bkBoxCollider.size = new Vector3(_mBkSprite.width, _mBkSprite.height, 0);
            bkBoxCollider.center = new Vector3(0, 0, -20);
        }

        #endregion

        void OnDestroy()
        {
            RemoveDelegate();
        }
        //========================================================================================================
        private void RemoveDelegate()
        {
            // Removes the handler that Show added.
            UIEventListener uiEventListener = UIEventListener.Get(_mBkSprite.gameObject);
            uiEventListener.onClick -= OnClickBk;
        }
    }
}
