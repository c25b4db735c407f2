/*
 * Fades a mesh's vertex colors from StartColor to EndColor. Each enable restarts the clock and
 * resets the colors to white. Update waits StartTime seconds, then lerps over Duration and writes
 * every vertex color. Once the color stops changing, the component destroys itself if AutoDestroy
 * is set.
 */
using UnityEngine;

public class MeshColorAnimation : MonoBehaviour
{
	public bool AutoDestroy = true;
	public float StartTime = 3.0f;
	public float Duration = 1.0f;
	public Color StartColor = Color.white;
	public Color EndColor = Color.white;
	
	private Color32[] colors;
	private float mStartTime;
	private Color mLastColor;
	private Mesh mMesh;

	void OnDisable()
	{
	}

	void OnEnable()
	{
		mStartTime = Time.time;

		// OnEnable runs before Start creates the buffer, so on the first enable this white reset
		// does nothing.
		setColor(Color.white);
	}

	void setColor(Color color)
	{
		if (mMesh != null && colors != null)
		{
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = color;
			}

			mMesh.colors32 = colors;
		}
	}

	void Start()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter != null)
		{
			mMesh = meshFilter.mesh;
			colors = new Color32[mMesh.vertices.Length];
		}
	}
	
	void Update()
	{
		// Example: with StartTime 3 and Duration 1, 3.5 s after enable the offset is 0.5 and so is
		// t; past 4 s it clamps to 1.
		float timeOffset = Time.time - mStartTime - StartTime;
		if (timeOffset < 0.0f)
		{
			return;
		}
		else if (timeOffset > Duration)
		{
			timeOffset = Duration;
		}
		
		Color color = Color.Lerp(StartColor, EndColor, timeOffset / Duration);
		
		// After clamping, the next frame repeats the last color, and that is what triggers
		// destruction.
		if (color == mLastColor)
		{
			if (AutoDestroy == true)
			{
				NGUITools.Destroy(this);
			}
		}
		else
		{
			setColor(color);
			
			mLastColor = color;
		}
	}
}
