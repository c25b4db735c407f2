/*
 * Shows a working copy of an in-game slider above the guide overlay, framed by a tip border.
 * Dragging the copy pushes its value onto the real slider and runs the real slider's change
 * handlers, so the game reacts as if the player had dragged the real one. The guide behavior is
 * finished when the copy's value equals the behavior's target value.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Guide
{
    /// <summary>
    ///     弹出某些控件引导
    /// </summary>
    public class Guide_B10_Slider : GuideView
    {
        #region Define

        #endregion

        #region Property


        /// <summary>
        /// 游戏里面的滑动条的滑条副本的位置
        /// </summary>
        private Transform _sliderPos;
        /// <summary>
        /// 框的边框
        /// </summary>
        private UISprite _tipsFrame;
        /// <summary>
        /// 保存当前控件的Behavior
        /// </summary>
        GBehaSlider _myBehavior;
        /// <summary>
        /// The clone created in CopySlider; it is null until OnShow has run.
        /// </summary>
        UISlider _sliderCopy;
        #endregion

        #region Private function
        protected override void OnAwake()
        {
            base.OnAwake();

            _sliderPos = PublicFunExt.FindChild(transform, "SliderPos");
            _tipsFrame = PublicFunExt.FindChild(transform, "TipsFrame").GetComponent<UISprite>();
        }

        #endregion

        #region Public function
        /// <summary>
        /// The behavior is cast to GBehaSlider and stored before CopySlider runs, because
        /// CopySlider and OnSliderChange read _myBehavior.
        /// </summary>
        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);
            _myBehavior = (GBehaSlider)viewBehavior;
            //保存一个游戏里面的滑条
            CopySlider(_myBehavior);

            _tipsFrame.transform.localPosition = _sliderCopy.transform.localPosition;
            Vector2 boundsSize = _tipsFrame.localSize;
            // The frame takes the copy's background size, overwriting the frame's own size that
            // boundsSize was read from; each side is rounded to a whole number of pixels.
            boundsSize.Set(_sliderCopy.backgroundWidget.localSize.x, _sliderCopy.backgroundWidget.localSize.y);
            _tipsFrame.width = Mathf.RoundToInt(boundsSize.x);
            _tipsFrame.height = Mathf.RoundToInt(boundsSize.y);

        }

        void CopySlider(GBehaSlider behavior)
        {
            GameObject sliderCopy = Instantiate(behavior.TargetSldier.gameObject) as GameObject;
            sliderCopy.transform.parent = this._sliderPos;
            // The clone sits under SliderPos but keeps the real slider's world position and local
            // scale, so it appears directly over it. A local z of -1000 then moves it in depth
            // while keeping x and y.
            sliderCopy.transform.position = _myBehavior.TargetSldier.transform.position;
            sliderCopy.transform.localScale = _myBehavior.TargetSldier.transform.localScale;
            sliderCopy.transform.localPosition = new Vector3(sliderCopy.transform.localPosition.x, sliderCopy.transform.localPosition.y, -1000f);
            _sliderCopy = sliderCopy.GetComponent<UISlider>();
            // Replaces the clone's copied change handlers with OnSliderChange alone, so the game's
            // handlers run only through the real slider.
            _sliderCopy.onChange = new List<EventDelegate>() { new EventDelegate(OnSliderChange) };
        }

        void OnSliderChange()
        {
            UISlider source = _myBehavior.TargetSldier;
            source.GetComponent<UISlider>().value = _sliderCopy.value;
            // Runs the real slider's own onChange handlers, because setting the value here does
            // not call them.
            EventDelegate.Execute(source.onChange);

            // This is an exact equality test against TarSliderValue, so the behavior finishes only
            // when the copy reports that exact value.
            if (_sliderCopy.value == _myBehavior.TarSliderValue)
            {
                _myBehavior.FinsihThis();
            }
        }

        #endregion

        #region EventHandler
        #endregion

    }
}
