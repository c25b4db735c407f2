/*
 * Places a tip under the UI camera in Awake. SetLabel fills Item/Label. Show pushes every tween on
 * Item back by an extra delay, hooks self-destruction onto the tween that ends last, and activates
 * the object, so several tips can be staggered by giving each a larger interval.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    public class ContinuousTips : MonoBehaviour
    {
        public EventDelegate OnFinish;
        private GameObject _label;

        public void SetLabel(string txt)
        {
            transform.FindChild("Item/Label").gameObject.GetComponent<UILabel>().text = txt;
        }

        public void Show(float interval = 0)
        {
            var tweenList = transform.FindChild("Item").gameObject.GetComponents(typeof(UITweener)).Cast<UITweener>();
            // Materialized once so the delays changed in the loop are the same objects that are
            // ranked below.
            var uiTweeners = tweenList as UITweener[] ?? tweenList.ToArray();
            foreach (var tween in uiTweeners)
            {
                // Adds to the existing delay, so calling Show twice stacks the intervals.
                tween.delay += interval;
            }
            var lastTween = uiTweeners.OrderBy(s => s.duration + s.delay).LastOrDefault();
            // With no tweens on Item, Show returns before activating the object or attaching the
            // destroy callback.
            if (lastTween == null) return;
            lastTween.onFinished.Add(new EventDelegate(DestorySelf));
            gameObject.SetActive(true);
        }

        private void Find()
        {
            _label = transform.FindChild("Item/Label").gameObject;
        }

        private void DestorySelf()
        {
            DestroyImmediate(gameObject);
        }

        private void Awake()
        {
            Find();
            var root = GameObject.Find("UI Root/Camera").transform;
            transform.parent = root;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
        }
    }
}
