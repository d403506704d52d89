using UnityEngine;

/// <summary>
/// Pans the camera by dragging: one finger, or the mouse with the left button held. The map follows
/// the pointer and stays within the pan boundaries.
/// </summary>
[RequireComponent(typeof(CameraPan))]
public class CameraMouseTouchPan : BaseController
{
	private CameraPan m_cameraPan;
	private Vector2 m_lastPoint;
	private bool m_dragging;

	protected override void Start()
	{
		m_cameraPan = GetComponent<CameraPan>();
	}

	protected override void Update()
	{
		bool touch = Input.touchCount == 1;
		if (touch || Input.GetMouseButton(0)) {
			Vector2 point = touch ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
			if (m_dragging && point != m_lastPoint) {
				m_cameraPan.TranslateInScreenCoordinates(m_lastPoint, point - m_lastPoint, true);
			}
			m_lastPoint = point;
			m_dragging = true;
			Active = true;
		} else {
			m_dragging = false;
			Active = false;
		}
	}

	protected override void OnEnabledChanged()
	{
		m_dragging = false;
		base.OnEnabledChanged();
	}
}
