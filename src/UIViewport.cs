using UnityEngine;

/// <summary>
/// Utility script that lets you resize the viewport of a camera using an object's size in the scene.
/// You can make the camera view the top half, or bottom half of the screen. Alternatively, you can
/// make it show the split view, and the game will show the top-half view in the top area, and the
/// bottom-half view in the bottom area.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose viewport we're affecting.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left anchor, in case you want to use your own widget for defining the area.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right anchor, in case you want to use your own widget for defining the area.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Fullscreen size in case the anchors are not set.
	/// </summary>

	public float fullSize = 1f;

	// Cached, active camera
	Camera mCam;

	/// <summary>
	/// Cache the used camera.
	/// </summary>

	void Start () 
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Automatically adjust the camera's viewport.
	/// </summary>

	void LateUpdate ()
	{
		// If either anchor is unset, the viewport and enabled state are left as they are.
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				// Anchors are projected through sourceCamera, so the rect tracks them as that
				// camera moves. Camera.rect is normalized 0..1 from the bottom-left.
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				Rect r = new Rect();
				r.x = tl.x / Screen.width;
				// Screen y grows upward, so the bottom-right anchor gives the lower edge. With
				// tl.y 900 and br.y 300 on a 1200 px screen, y is 0.25 and height 0.5.
				r.y = br.y / Screen.height;
				r.width = (br.x - tl.x) / Screen.width;
				r.height = (tl.y - br.y) / Screen.height;

				// Orthographic size scales with the visible fraction to keep world units per pixel
				// unchanged. For example, fullSize 1 and height 0.5 gives 0.5.
				float ortho = fullSize * r.height;

				if (r != mCam.rect) mCam.rect = r;
				if (mCam.orthographicSize != ortho) mCam.orthographicSize = ortho;
				mCam.enabled = true;
			}
			else mCam.enabled = false;
		}
	}
}
