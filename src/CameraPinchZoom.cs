/*
 * Zooms the camera with a two-finger pinch around the midpoint of the first two touches.
 * m_wasActive marks a gesture already in progress, so the first frame of a pinch seeds the old
 * distance and applies no zoom. Active is true only while two or more touches are down.
 */
using UnityEngine;

[RequireComponent(typeof (CameraZoom))]
public class CameraPinchZoom : BaseController
{
	private CameraZoom m_cameraZoom;
	private CameraMouseTouchPan m_panner;
	
	float m_initialDistance;
	float m_oldDistance;
	
	bool m_wasActive;
	public float speed = 40;

	protected override void Start()
	{
		m_cameraZoom = GetComponent<CameraZoom>();
	}
	
	protected override void Update()
	{
		if(Input.touchCount >= 2)
		{
			Touch touch1 = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			
			Vector2 touchDistance = touch1.position - touch2.position;
			
			if(!m_wasActive)
			{
				m_initialDistance = touchDistance.magnitude;
				m_oldDistance = m_initialDistance;
			}
			
			float distance = touchDistance.magnitude;
			float distanceDelta = distance - m_oldDistance;
			
			float scale = 1024.0f / ScreenProperties.Width() / ScreenProperties.Scale();
			
			Vector2 pinchCenter = (touch1.position + touch2.position) / 2;

			// Spreading the fingers lowers Zoom. For example, a 100 px spread with scale 0.5 and
			// speed 40 gives 100 × 0.5 × 40 / 2000 = 1, a drop of 1 before CameraZoom clamps it to
			// 0–1.
			float nextZoom = m_cameraZoom.Zoom - distanceDelta * scale * speed / 2000;
			
			m_cameraZoom.ZoomAroundPoint(nextZoom, pinchCenter);
			
			m_oldDistance = distance;
			m_wasActive = true;
			Active = true;
			
		}
		else
		{
			m_wasActive = false;		
			Active = false;
		}
	}	
}
