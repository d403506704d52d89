/*
 * Maps a normalized zoom value of 0–1 onto the camera's orthographic size between minOrthoSize and
 * maxOrthoSize, then has CameraPan reclamp its position. Setting Zoom or calling ForceUpdate only
 * raises m_changed, and the size is applied once in the next Update. ZoomAroundPoint instead
 * applies the size at once and pans so a chosen screen point stays over the same world point.
 */
using UnityEngine;

public class CameraZoom : BaseController
{	
	public Camera selectedCamera;
	public float minOrthoSize = 1f;
	public float maxOrthoSize = 8f;
	public float zoomStep = 0.1f;
	
	private float m_zoomValue;
	private CameraPan m_cameraPan;
	
	/// <summary>
	/// True at first so the first Update applies the current zoom.
	/// </summary>
	private bool m_changed = true;
	
	protected override void Start()
	{	
		if(selectedCamera == null)
		{
			selectedCamera = GetComponent<Camera>();
		}
		m_cameraPan = GetComponent<CameraPan>();
	}
	
	protected override void Update()
	{
		if(m_changed)
		{
			UpdateZoom();
			m_changed = false;
		}
	}

	public void ForceUpdate()
	{
		m_changed = true;
	}
	
	public float Zoom
	{
		get { return m_zoomValue; }
		set 
		{ 
			if(m_zoomValue != value)
			{
				// The comparison uses the unclamped value. Setting 1.2 stores 1, so setting 1.2
				// again still marks a change.
				m_zoomValue = Mathf.Clamp01(value);
				m_changed = true;
			}	
		}	
	}
	
	private void UpdateZoom()
	{
		selectedCamera.orthographicSize = Mathf.Lerp(minOrthoSize, maxOrthoSize, m_zoomValue);
		
		if(m_cameraPan)
		{
			m_cameraPan.FitIntoBounds();
		}
	}
	
	public void ZoomAroundPoint(float zoomValue, Vector2 screenPivot)
	{
		Vector2 screenCenter = selectedCamera.pixelRect.center;

		if(m_cameraPan)
		{
			// Pans so the world point under the pivot moves to the screen centre, where changing
			// the orthographic size does not shift it.
			m_cameraPan.TranslateInScreenCoordinates(screenPivot, screenCenter - screenPivot, false);
		}
			
		Zoom = zoomValue;
		selectedCamera.orthographicSize = Mathf.Lerp(minOrthoSize, maxOrthoSize, m_zoomValue);
		// The size is already applied here, so the pending Update is cancelled. The final
		// translation does the bounds fit instead.
		m_changed = false;

		if(m_cameraPan)
		{
			// Pans back by the opposite screen offset at the new scale, returning the same world
			// point to the pivot.
			m_cameraPan.TranslateInScreenCoordinates(screenCenter, screenPivot - screenCenter, true);
		}
	}
	
	void OnDrawGizmos()
	{	
		// Draws a sphere at each touch's world position, with colours cycling through five for
		// more than five touches.
		Color[] colors = new Color[5]{Color.red, Color.green, Color.blue, Color.cyan, Color.yellow};
		
		for(int i = 0; i < Input.touches.Length; i++)
		{
			Touch t = Input.touches[i];
			Gizmos.color = colors[i % colors.Length];
			
			Vector3 cameraPosition = selectedCamera.ScreenToWorldPoint(t.position);
			
			Gizmos.DrawSphere(cameraPosition + Vector3.forward * 0.5f, 5);
			
		}
	}
}
