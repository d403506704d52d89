/*
 * Zooms the camera from mouse input while the pointer is inside the selected camera's pixel rect.
 * Wheel scroll and vertical right-button drags are added into one zoom delta each frame and passed
 * to CameraZoom.ZoomAroundPoint with the point where scrolling or the right press began, so that
 * point stays put on screen.
 */
using UnityEngine;

[RequireComponent(typeof (CameraZoom))]
public class CameraMouseZoom : BaseController
{
	private CameraZoom m_cameraZoom;
	
	Vector2 m_zoomCenter;
	
	public float wheelScrollSpeed = 30;
	public float rightButtonScrollSpeed = 10;

	protected override void Start()
	{
		m_cameraZoom = GetComponent<CameraZoom>();
	}
	
	private bool IsMouseInsideScreen()
	{
		// The y coordinate is flipped against the pixel rect height before the Contains test.
		var mousePosition = new Vector3(Input.mousePosition.x, m_cameraZoom.selectedCamera.pixelRect.height - Input.mousePosition.y, Input.mousePosition.z);
		return m_cameraZoom.selectedCamera.pixelRect.Contains(mousePosition);
	}
	
	protected override void Update()
	{	
		if(IsMouseInsideScreen())
		{
			// Caps the time step at 0.03 s, so a slow 0.1 s frame zooms no further than a 0.03 s
			// one.
			float deltaTimeSafe = Mathf.Min(Time.deltaTime, 0.03f);

			float wheelScroll = Input.GetAxis("Mouse ScrollWheel") * wheelScrollSpeed * deltaTimeSafe;

			if(wheelScroll != 0)
			{
				m_zoomCenter = Input.mousePosition;
			}
			
			float rightScroll = 0;

			if(Input.GetMouseButtonDown(1))
			{
				m_zoomCenter = Input.mousePosition;
			}

			if(Input.GetMouseButton(1))
			{
				float scale = 1024.0f / ScreenProperties.Width() / ScreenProperties.Scale();
				rightScroll = Input.GetAxis("Mouse Y") * rightButtonScrollSpeed * deltaTimeSafe * scale;
			}

			float scroll = wheelScroll + rightScroll;
			
			if(scroll != 0)
			{
				Active = true;
				// Subtracting means positive scroll lowers Zoom, which moves the orthographic size
				// toward CameraZoom's minimum.
				m_cameraZoom.ZoomAroundPoint(m_cameraZoom.Zoom - scroll, m_zoomCenter);
			}
			else
			{
				Active = false;
			}
		}
		else
		{
			Active = false;
		}
	}
}
