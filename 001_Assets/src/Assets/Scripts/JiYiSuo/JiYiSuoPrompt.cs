/*
 * Controls a short-lived popup that shows a sprite and a "+ value" label. Awake hides both parts
 * and schedules the object's own destruction after 1.2 seconds. FillPrompt fills in and reveals
 * both. OnDestroy cancels the timer so the callback can't run for a destroyed object.
 */
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuoPrompt : MonoBehaviour
    {
        private GameObject _mSprite;
        private GameObject _mLabel;
        private int _timerId;

        private void Awake()
        {
            _timerId = -1;
            _mSprite = transform.Find("Sprite").gameObject;
            _mLabel = transform.Find("Label").gameObject;
            _mSprite.SetActive(false);
            _mLabel.SetActive(false);
            View.HideTeXiao(gameObject);

            // The 1.2-second countdown starts in Awake, so it runs whether or not FillPrompt is
            // called.
            _timerId = TimeUtil.DelayCall(1.2f, OnTimeOut);
        }

        public void OnDestroy()
        {
            TimeUtil.CancelCall(_timerId);
            _timerId = -1;
        }

        public void FillPrompt(JiYiSuoPromptContext context)
        {
            View.SetUISpriteName(_mSprite, context.Atlas, context.SpriteName);
            // ValueString is shown after a "+ " prefix.
            View.SetLabelText(_mLabel, "+ " + context.ValueString);
            _mSprite.SetActive(true);
            _mLabel.SetActive(true);
        }

        private void OnTimeOut( object[] args = null )
        {
            TimeUtil.CancelCall(_timerId);
            if (this.gameObject != null)
            {
                Destroy(this.gameObject);
            }
        }

    }
}
