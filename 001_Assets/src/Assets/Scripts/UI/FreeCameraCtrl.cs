/*
 * Lets the camera fly around freely. W/S, A/D and Q/E move it along its own forward, right and up
 * axes at m_MoveSpeed units per second. Holding the right mouse button or dragging one finger
 * rotates it. A quick short tap raycasts from the touch point and glides the camera in x and z
 * toward the hit while keeping its height. Every step is gated on the object having a Camera.
 */
using UnityEngine;

public class FreeCameraCtrl : MonoBehaviour {

	public float m_MoveSpeed = 15.0f;
	Vector3 vScreenPos;
	Vector2 vTapDownPos;
	Vector2 vTapUpPos;

	bool bStartMove = false;
	Vector3 vTargetPos;

	bool bTapDown = false;
	float fTapDownTime;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(camera != null)
		{
			if(Input.GetKey(KeyCode.W))
			{
				transform.position += transform.forward * m_MoveSpeed * Time.deltaTime;
			}
			if(Input.GetKey(KeyCode.S))
			{
				transform.position -= transform.forward * m_MoveSpeed * Time.deltaTime;
			}
			
			if(Input.GetKey(KeyCode.A))
			{
				transform.position -= transform.right * m_MoveSpeed * Time.deltaTime;
			}
			if(Input.GetKey(KeyCode.D))
			{
				transform.position += transform.right * m_MoveSpeed * Time.deltaTime;
			}
			if(Input.GetKey(KeyCode.Q))
			{
				transform.position -= transform.up * m_MoveSpeed * Time.deltaTime;
			}
			if(Input.GetKey(KeyCode.E))
			{
				transform.position += transform.up * m_MoveSpeed * Time.deltaTime;
			}
			
			// Only the frame-to-frame mouse change rotates the camera, at 0.004 degrees per pixel:
			// 100 pixels turns it 0.4 degrees.
			if(Input.GetMouseButtonDown(1))
			{
				vScreenPos = Input.mousePosition;
			}
			
			if(Input.GetMouseButton(1))
			{
				float fScreenDiffY = Input.mousePosition.y - vScreenPos.y;
				float fScreenDiffX = Input.mousePosition.x - vScreenPos.x;
				transform.Rotate(transform.right, -fScreenDiffY * 0.004f);
				transform.Rotate(Vector3.up, fScreenDiffX * 0.004f);
				vScreenPos = Input.mousePosition;
			}
			
			if(Input.touchCount == 1)
			{
				Touch touch = Input.touches[0];
				
				// Latches the first position and time of a touch so the release check can tell a
				// tap from a drag.
				if(!bTapDown)
				{
					bTapDown = true;
					vTapDownPos = touch.position;
					fTapDownTime = Time.time;
				}
				vTapUpPos = touch.position;
				Vector2 vDelta = (vTapUpPos - vTapDownPos);
				// Rotation starts once the finger is at least sqrt(5), about 2.24 pixels, from
				// where it went down. From then on each frame's touch delta turns the camera.
				if(vDelta.sqrMagnitude >= 5)
				{
					Vector2 vTouchDelta = touch.deltaPosition;
					float fScreenDiffY = vTouchDelta.y;
					float fScreenDiffX = vTouchDelta.x;
					transform.Rotate(transform.right, -fScreenDiffY * 0.004f);
					transform.Rotate(Vector3.up, fScreenDiffX * 0.004f);
				}
			}
			
			// Steps toward the tap target each frame and clears the flag within 1 unit. The step
			// still runs on that last frame.
			if(bStartMove)
			{
				Vector3 vMoveDir = vTargetPos - camera.transform.position;
				if(vMoveDir.sqrMagnitude < 1.0f)
				{
					bStartMove = false;
				}
				vMoveDir = vMoveDir.normalized;
				camera.transform.position += vMoveDir * m_MoveSpeed * Time.deltaTime;
			}
			
			// When the finger lifts, a tap moving less than sqrt(5) pixels and lasting under 0.5 s
			// raycasts into the scene. On a hit, it starts a glide to the hit's x and z at the
			// current height.
			if(Input.touchCount == 0)
			{
				if(bTapDown)
				{
					Vector2 vDelta = vTapUpPos - vTapDownPos;
					if(vDelta.sqrMagnitude < 5 && Time.time - fTapDownTime < 0.5f)
					{
						RaycastHit hitInfo;
						if(Physics.Raycast(camera.ScreenPointToRay(vTapUpPos), out hitInfo))
						{
							vTargetPos = camera.transform.position;
							vTargetPos.x = hitInfo.point.x;
							vTargetPos.z = hitInfo.point.z;
							bStartMove = true;
						}
					}
				}
				bTapDown = false;
			}
		}
	}
}
