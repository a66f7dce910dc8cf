using UnityEngine;

/// <summary>
/// Lets you use a secondary camera to draw to a portion of the screen.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera used to calculate the rect.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner of the viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the viewport.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Full camera size. The viewport values are relative to this, so if your viewport
	/// is defined as 0.25 wide, and the full camera size is set to 400 pixels, the
	/// viewport will be 100 pixels wide (0.25 * 400).
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points are divided by screen size to get a viewport rect from 0 to 1, with
			// its origin at the bottom left, so br.y is the bottom edge. For example, tl.x 200 on
			// an 800 pixel wide screen gives x 0.25.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// With fullSize 400 and a rect height of 0.25, the orthographic size is 100.
			float size = fullSize * rect.height;

			// The camera is written only when a value changes.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
