/*
 * Guides the player to press one button by cloning it above the guide overlay and outlining it
 * with a focus mark. The clone sits under btnCopyPos at the target's world position and scale.
 * Clicking the clone runs the target's own click handler and then OnFinish, which ends the
 * behavior.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Guide
{
    public class Guide_B03_Button : GuideView
    {
        GameObject _btnMark;
        GameObject _btnCopy;
        Transform _btnCopyPos;
        GBehaButtonClick _myBehavior;

        protected override void OnAwake()
        {
            base.OnAwake();

            _btnMark = PublicFunExt.FindChildGameObject(transform, "FocusMark");
            _btnCopyPos = PublicFunExt.FindChild(transform,"btnCopyPos");
        }

        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);
            _myBehavior = viewBehavior as GBehaButtonClick;
            CopyButton(_myBehavior.TargetButton);

            UISprite mark = _btnMark.GetComponent<UISprite>();
            BoxCollider bc = _myBehavior.TargetButton.GetComponent<BoxCollider>();
            _btnMark.transform.position = _myBehavior.TargetButton.transform.position;
            // The collider's center offset is added in local space, and its size, truncated to
            // whole pixels, sizes the mark.
            _btnMark.transform.localPosition += bc.center;
            mark.width = (int)bc.size.x;
            mark.height = (int)bc.size.y;
        }

        void CopyButton(GameObject targetButton)
        {
            GameObject go = Instantiate(_myBehavior.TargetButton) as GameObject;
            go.transform.parent = _btnCopyPos;
            go.transform.position = _myBehavior.TargetButton.transform.position;
            go.transform.localScale = _myBehavior.TargetButton.transform.localScale;

            _btnCopy = go;
            UIEventListener.VoidDelegate cbk = UIEventListener.Get(_myBehavior.TargetButton).onClick;
            // Delegates are immutable, so this builds a new chain and leaves the target's handler
            // unchanged. The target's handler runs first, or OnFinish runs alone when the target
            // had none.
            cbk += OnFinish;

            UIEventListener.Get(go).onClick = cbk;

            _btnCopy.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
        }

        void OnFinish(GameObject btn)
        {
            UIEventListener.Get(_btnCopy).onClick -= OnFinish;
            _myBehavior.FinsihThis();
        }
    }
}
