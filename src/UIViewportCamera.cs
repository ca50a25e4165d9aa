/*
 * Sets the camera's viewport rect and orthographic size from the parent UIRoot's limits, centring
 * the drawn area on screen.
 */
using UnityEngine;

/// <summary>
/// UIRootのViewPort設定に合わせてRectを設定します。
/// </summary>
[ExecuteInEditMode]
public class UIViewPortCamera : CEIBehaviour
{
	Camera m_Camera;

	void Awake()
	{
		this.SetRootFitViewport();
		this.m_Camera = this.gameObject.GetComponent<Camera>();
	}

	void Start()
	{
		// Repeats the fit after Awake has cached the camera. Nothing is applied while m_Camera is
		// null.
		this.SetRootFitViewport();
	}

	void SetRootFitViewport()
	{
		if (this.m_Camera != null)
		{
			var root = NGUITools.FindInParents<UIRoot>(this.gameObject);
			if (root != null)
			{
				float pixsize = root.pixelSizeAdjustment;

				// For maximumHeight 1280 and activeHeight 1600, rectY is 0.2, so the rect starts
				// at y 0.1 with height 0.8 and the orthographic size is 0.8. The width works the
				// same way, using minimumWidth against the screen width scaled by
				// pixelSizeAdjustment.
				float rectY = 1f - (float)root.maximumHeight / (float)root.activeHeight;

				int drawWidth = Mathf.RoundToInt(Screen.width * pixsize);
				float rectX = 1f - (float)root.minimumWidth / (float)drawWidth;

				this.m_Camera.rect = new Rect(rectX / 2f, rectY / 2f, 1f - rectX, 1f - rectY);
				this.m_Camera.orthographicSize = 1f - rectY;

			}
		}
	}
}
