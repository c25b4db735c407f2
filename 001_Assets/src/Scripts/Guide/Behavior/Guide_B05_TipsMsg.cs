/*
 * Shows a guide hint frame and optional text over the UI, and passes a click on the frame through
 * to whatever control lies behind it. OnShow lays out the frame and text from the behavior's
 * settings. OnTarBtnClick casts a ray from the frame and forwards press and click to the first
 * collider it finds. It also plays that collider's button scale, then finishes the behavior either
 * at once or when the configured network reply event arrives. When the behavior is impenetrable, a
 * click anywhere on the view also finishes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Guide
{
    public class Guide_B05_TipsMsg : GuideView
    {
        UISprite _tipsFrame;
        UILabel _txt_TipsMsg;
        BoxCollider _tarBtn;
        UIButtonScale _btnScale;
        GBehaTipsMsg _myBehavior;

        /// <summary>
        /// Kept current by NGUI's OnPress message on this object, and read by ButtonScale to pick
        /// the pressed scale.
        /// </summary>
        bool _isPress;

        protected override void OnAwake()
        {
            base.OnAwake();

            _tipsFrame = PublicFunExt.FindChildGameObject(transform, "TipsFrame").GetComponent<UISprite>();
            _txt_TipsMsg = PublicFunExt.FindChildGameObject(transform, "txt_TipsMsg").GetComponent<UILabel>();
            _btnScale = _tipsFrame.GetComponent<UIButtonScale>();
            _btnScale.enabled = false;
        }

        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);
            _myBehavior = viewBehavior as GBehaTipsMsg;

            _tipsFrame.gameObject.SetActive(_myBehavior.NeedFrame);
            _txt_TipsMsg.gameObject.SetActive(_myBehavior.NeedTxtMsg);

            if (_myBehavior.NeedFrame)
            {
                _tipsFrame.width = (int)_myBehavior.FrameSize.x;
                _tipsFrame.height = (int)_myBehavior.FrameSize.y;
                _tipsFrame.transform.localPosition = _myBehavior.FramePos;
            }

            if (_myBehavior.NeedTxtMsg)
            {
                _txt_TipsMsg.transform.localPosition = _myBehavior.TxtMsgPos;
                string str = _myBehavior.TxtMsgID.GetString();
                // Turns the two-character sequence backslash-n from the text table into real line
                // breaks.
                str = str.Replace("\\n", "\n");
                _txt_TipsMsg.text = str;
            }

            UIEventListener.Get(_tipsFrame.gameObject).onClick += OnTarBtnClick;

            if (_myBehavior.IsImpenetrable)
            {
                UIEventListener.Get(gameObject).onClick += (GameObject btn)=> {
                    _myBehavior.FinsihThis();
                };
            }
        }

        void OnPress(bool isPress)
        {
            _isPress = isPress;
        }

        void OnTarBtnClick(GameObject btn)
        {
            _tarBtn = FindTargetBoxCollider();
            // When clicks must not pass through, or nothing lies behind the frame, the step simply
            // ends.
            if (_myBehavior.IsImpenetrable || _tarBtn == null)
            {
                FinishBehavior();
                return;
            }

            UIEventListener.BoolDelegate del = UIEventListener.Get(_tarBtn.gameObject).onPress;
            // The target's current press handler is appended to the frame, so pressing the frame
            // also drives the target's press reaction.
            UIEventListener.Get(_tipsFrame.gameObject).onPress += del;


            UIEventListener.VoidDelegate vd = UIEventListener.Get(_tarBtn.gameObject).onClick;
            List<EventDelegate> finishedList = new List<EventDelegate>();
            // With no click handler, the target's UIPlayAnimation finished callbacks are used
            // instead. If the target has neither, the step ends without forwarding anything.
            if (vd == null)
            {
                UIPlayAnimation animation = _tarBtn.GetComponent<UIPlayAnimation>();

                if (animation != null && animation.onFinished != null)
                {
                    finishedList = animation.onFinished;
                }
                else
                {
                    FinishBehavior();
                    return;
                }
            }

            UIButtonScale btnScale = _tarBtn.GetComponent<UIButtonScale>();
            if (btnScale != null)
            {
                _btnScale = btnScale;
                _btnScale.tweenTarget = btnScale.transform;
                _btnScale.enabled = true;
            }

            if (btnScale != null)
            {
                ButtonScale(btnScale);
            }

            // Without a NetMsgID the behavior finishes here, before the target's click is
            // forwarded below.
            if (!string.IsNullOrEmpty(_myBehavior.NetMsgID))
            {
                string eventStr = EventCenter.GetEventCode(eCodeType.NetRepond, _myBehavior.NetMsgID);
                Singleton<EventCenter>.Instance.AddListener(eventStr, FinishBehavior);
            }
            else
                FinishBehavior();

            if (vd != null)
                vd(_tarBtn.gameObject);
            else
            {
                if (finishedList.Count == 0)
                {
                    GameDebug.LogError("OnTarBtnClick ---> OnFinish Event" + _myBehavior._cfgIDErrorMsg);
                    return;
                }
                EventDelegate.Execute(finishedList);
            }
        }


        /// <summary>
        /// When the event center calls it with an event name, it first unregisters from that event,
        /// so later replies no longer reach it.
        /// </summary>
        void FinishBehavior(string name = null, object args = null)
        {
            if (name != null)
                Singleton<EventCenter>.Instance.RemoveListener(name, FinishBehavior);
            _myBehavior.FinsihThis();
        }

        BoxCollider FindTargetBoxCollider()
        {
            // The ray starts at the frame's world position and points along +z, so it finds what
            // lies behind the frame, not what is under the pointer.
            Ray ray = new Ray(_tipsFrame.transform.position, Vector3.forward);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            BoxCollider result = null;
            var list = hits.ToList().OrderBy(s => s.distance).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].collider.gameObject == _tipsFrame.gameObject)
                {
                    continue;
                }
                if (list[i].collider.gameObject == gameObject)
                {
                    continue;
                }

                result = list[i].collider as BoxCollider;
                break;
            }

            return result;
        }

        float CalculateSpace(Vector2 box)
        {
            return box.x * box.y;
        }

        Bounds To2DSpace(Bounds b)
        {
            Vector3 pos = b.center;
            Vector3 size = b.extents;
            // Center and extents lose their z value, and the extents become the new box's size.
            Bounds nb = new Bounds((Vector2)pos, (Vector2)size);

            return nb;
        }

        Bounds GetSpriteWorldBound(UISprite s, bool is2D)
        {
            Vector3 pos = s.transform.position;
            Vector3 l0 = s.worldCorners[0];
            Vector3 l2 = s.worldCorners[2];
            // Corners 0 and 2 are the sprite's bottom-left and top-right, so size spans the whole
            // sprite while the center stays at the transform's position.
            Vector3 size = l2 - l0;
            Bounds b;
            if (is2D)
            {
                b = new Bounds((Vector2)pos, (Vector2)size);
            }
            else
            {
                b = new Bounds(pos, size);
            }

            return b;
        }

        void ButtonScale(UIButtonScale buttonScale)
        {
            Vector3 scale = buttonScale.transform.localScale;
            Vector3 tar;
            // The pressed factor applies while held, the hover factor when this view is
            // highlighted, and otherwise the scale stays as it is. Example: scale (2, 2, 1) with
            // pressed (0.9, 0.9, 1) tweens to (1.8, 1.8, 1).
            tar = _isPress ? Vector3.Scale(scale, buttonScale.pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(scale, buttonScale.hover) : scale);
            TweenScale tweenScale = TweenScale.Begin(buttonScale.gameObject, buttonScale.duration, tar);
            tweenScale.method = UITweener.Method.EaseInOut;
        }
    }
}
