/*
 * Shifts the depth of every active child UIWidget by an adjustment and remembers each widget's
 * unadjusted depth, so the adjustment can later be changed or removed. AdjustDepth applies a
 * relative change, and SetDepthAdjust sets an absolute one from the stored base depths. Disabling
 * or destroying the component resets the adjustment to zero.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
	public class UIDepthAdjust : MonoBehaviour
	{
        int mDepthAdjust;

        System.Collections.Generic.Dictionary<UIWidget,int> mDicDepth = new System.Collections.Generic.Dictionary<UIWidget,int>();
        public void AdjustDepth(int depthAdjust)
        {
            if (mDepthAdjust != depthAdjust)
            {
                int offset = depthAdjust - mDepthAdjust;
                mDepthAdjust = depthAdjust;
                var items = gameObject.GetComponentsInChildren<UIWidget>();
                foreach (var item in items)
                {
                    if (!mDicDepth.ContainsKey(item))
                    {
                        // mDepthAdjust already holds the new value here, so this stores the depth
                        // minus the old adjustment. With an old adjustment of 0, a new one of 10
                        // and a depth of 5, it stores 5-10+10 = 5, and the widget then becomes 15.
                        mDicDepth[item] = item.depth - mDepthAdjust + offset;
                    }
                    item.depth += offset;
                }
            }
        }

        void OnDestroy()
        {
            SetDepthAdjust(0);
        }

        void OnDisable()
        {
            SetDepthAdjust(0);
        }

        public void SetDepthAdjust(int depthAdjust)
        {
            if (mDepthAdjust != depthAdjust)
            {
                mDepthAdjust = depthAdjust;
                var items = gameObject.GetComponentsInChildren<UIWidget>();
                foreach (var item in items)
                {
                    if(!mDicDepth.ContainsKey(item))
                    {
                        // A widget first seen here is taken to be at its base depth already.
                        mDicDepth[item] = item.depth;
                    }
                    item.depth = mDicDepth[item] + mDepthAdjust;
                }
            }

        }
         
	}
}
