/*
 * Moves this tip under the UI camera at zero local position, rotation and unit scale. On Show it
 * sets the Item/Label text and destroys the tip when its last-ending tween finishes. Awake must
 * run before Show so the tip is already placed.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    public class CommonTips : MonoBehaviour
    {
        private void Awake()
        {
            var root = GameObject.Find("UI Root/Camera").transform;
            transform.parent = root;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
        }
        public void Show(string content)
        {
            var label = transform.Find("Item/Label").gameObject.GetComponent<UILabel>();
            label.text = content;
            var tweenList = gameObject.GetComponents(typeof(UITweener)).Cast<UITweener>();
            // Tweens are ranked by duration plus delay, so tweens of 0.5+0.2 and 1.0+0 pick the
            // second; with no tweens nothing destroys the tip.
            var lastTween = tweenList.OrderBy(s => s.duration + s.delay).LastOrDefault();
            if (lastTween != null)
            {
                lastTween.onFinished.Add(new EventDelegate(() =>
                {
                    DestroyImmediate(gameObject);
                }));
            }
        }
    }
}
