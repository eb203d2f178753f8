/*
 * Moves an orbit camera rig each frame. Scroll changes the lens distance, right-drag turns camYaw
 * and tilts camPitch, and the axis keys pan camYaw inside bounds. Zoom and pitch are kept in range
 * by GetClampDelta, and the lock flags switch off each part or the whole rig.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public float moveSpeed = 15;
	public float rotationSpeed = 2;
	public float zoomSpeed = 250;

	public float maxPitch = 85;
	public float minPitch = 1;
	public float maxZoom = 40;
	public float minZoom = 2.5f;

	public Rect bounds;
	public bool lockRotation;
	public bool lockZoom;
	public bool lockMove;
	public bool lockCam;
	// How long the right button has been held in the current press; still held on the frame it is released.
	public float rotTimer;

	public Transform camYaw;
	public Transform camPitch;
	public Transform camLens;

	private float curZoom;
	private float curZoomK;
	private float dt;

	private Ray mouseRay;
	private RaycastHit mouseHitInfo;

	public void Update()
	{
		dt = Time.deltaTime;
		if (Input.GetMouseButtonDown(1))
		{
			rotTimer = 0;
		}
		if (Input.GetMouseButton(1))
		{
			rotTimer += dt;
		}

		if (!lockCam)
		{
			curZoom = -camLens.localPosition.z;
			// Zoom and pan speed scale with distance: at zoom 10 with minZoom 2.5 the factor is 4,
			// so both move four times faster than at the closest zoom.
			curZoomK = curZoom / minZoom;

			if (!lockZoom)
			{
				curZoom += GetClampDelta(curZoom, -Input.GetAxisRaw("mz") * dt * zoomSpeed * curZoomK, minZoom, maxZoom);
				camLens.localPosition = new Vector3(0, 0, -curZoom);
			}

			if (!lockRotation)
			{
				if (Input.GetMouseButton(1))
				{
					camYaw.Rotate(0.0f, Input.GetAxis("mx") * rotationSpeed, 0.0f, Space.Self);
					// Pitch is read from the world euler angle, which Unity reports from 0 to 360,
					// and the step is clamped so the angle stays between minPitch and maxPitch.
					camPitch.Rotate(GetClampDelta(camPitch.rotation.eulerAngles.x, (GameApp.invertY ? 1 : -1) * Input.GetAxis("my") * rotationSpeed, minPitch, maxPitch), 0.0f, 0.0f, Space.Self);
				}
			}

			if (!lockMove)
			{
				camYaw.Translate(Input.GetAxisRaw("Horizontal") * dt * moveSpeed * curZoomK, 0.0f, Input.GetAxisRaw("Vertical") * dt * moveSpeed * curZoomK, Space.Self);
				float newX = camYaw.position.x;
				float newZ = camYaw.position.z;

				// bounds.width and bounds.height serve as maximum coordinates here, not as sizes.
				if (newX < bounds.x)
				{
					newX = bounds.x;
				}
				if (newX > bounds.width)
				{
					newX = bounds.width;
				}
				if (newZ < bounds.y)
				{
					newZ = bounds.y;
				}
				if (newZ > bounds.height)
				{
					newZ = bounds.height;
				}

				camYaw.position = new Vector3(newX, camYaw.position.y, newZ);
			}

		}
	}

	/// <summary>
	/// When cur + delta would leave the range from min to max, this returns the step that lands
	/// exactly on the limit instead: cur 38, delta 5 and max 40 give 2.
	/// </summary>
	public float GetClampDelta(float cur, float delta, float min, float max)
	{
		if (cur + delta > max)
		{
			return max - cur;
		}
		if (cur + delta < min)
		{
			return min - cur;
		}
		return delta;
	}
}
