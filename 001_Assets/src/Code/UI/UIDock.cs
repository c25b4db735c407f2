/*
 * Keeps a UI element docked to a screen side or corner when the screen's aspect ratio differs from
 * the 960x640 layout. Start records the design-time local position and forces a first pass. Update
 * recomputes only when the screen size changes, and always starts from the recorded position, so
 * offsets never accumulate.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
	public sealed class UIDock : MonoBehaviour
	{
		public enum Side
		{
			BottomLeft,
			Left,
			TopLeft,
			Top,
			TopRight,
			Right,
			BottomRight,
			Bottom
		}
		private const float DefaultRatio = 1.5f;
		private const float DefaultScreenHeight = 640f;
		private const float DefaultScreenWidh = 960f;
		public UIDock.Side dockSide;
		private Vector3 mInitialPos;
		private int mScreenHeight;
		private int mScreenWidth;
		private void Start()
		{
			// Zeroing the cached size makes the Update call below see a change and apply the dock.
			this.mScreenHeight = 0;
			this.mScreenWidth = 0;
			Vector3 localPosition = base.transform.localPosition;
			this.mInitialPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
			this.Update();
		}
		private void Update()
		{
			if (this.mScreenHeight != Screen.height || this.mScreenWidth != Screen.width)
			{
				this.mScreenHeight = Screen.height;
				this.mScreenWidth = Screen.width;
                Vector3 vector = new Vector3(this.mInitialPos.x, this.mInitialPos.y, this.mInitialPos.z);
				float num = (float)Screen.width;
				float num2 = (float)Screen.height;
                Rect rect = default(Rect);
				// Wider than 3:2: the height stays 640 and the extra width is split per side. For
				// example, 1920x1080 gives a width of 1137.8, so left or right docks shift by
				// 88.9.
				if (num / num2 > 1.5f)
				{
					rect.height = 640f;
					rect.width = num * 640f / num2;
                    float num3 = (rect.width - 960f) / 2f;
					if (this.dockSide == UIDock.Side.TopLeft || this.dockSide == UIDock.Side.Left || this.dockSide == UIDock.Side.BottomLeft)
					{
						vector.x -= num3;
					}
					else if (this.dockSide == UIDock.Side.TopRight || this.dockSide == UIDock.Side.Right || this.dockSide == UIDock.Side.BottomRight)
					{
						vector.x += num3;
					}
				}
				else
				{
					// Narrower: the width stays 960. For example, 1024x768 gives a height of 720,
					// so top docks move up 40 and bottom docks move down 40.
					rect.width = 960f;
					rect.height = num2 * 960f / num;
                    float num4 = (rect.height - 640f) / 2f;
					if (this.dockSide == UIDock.Side.Top || this.dockSide == UIDock.Side.TopLeft || this.dockSide == UIDock.Side.TopRight)
					{
						vector.y += num4;
					}
					else if (this.dockSide == UIDock.Side.Bottom || this.dockSide == UIDock.Side.BottomLeft || this.dockSide == UIDock.Side.BottomRight)
					{
						vector.y -= num4;
					}
				}
				vector.z = base.transform.localPosition.z;
				base.transform.localPosition = vector;
			}
		}
	}
}
