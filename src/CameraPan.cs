/*
 * Keeps an orthographic camera inside the panBoundaries rectangle and reports changes through
 * Active. Position, TranslateInScreenCoordinates and FitIntoBounds move and clamp the camera
 * transform. Update reclamps when the orthographic size changes, because the visible area grows or
 * shrinks with it. Any move or size change sets m_changed, and the next Update turns it into
 * Active being true for that one frame.
 */
using UnityEngine;

public class CameraPan : BaseController
{
	
	public Camera selectedCamera;
	
	public Rect panBoundaries;
	
	private Transform m_cameraTransform;
	
	/// <summary>
	/// Starts true so the first Update reclamps and reports Active once.
	/// </summary>
	bool m_changed  = true;
	
	private float m_oldOrthographicSize;
	
	
	protected override void Start()
	{	
		if(selectedCamera == null)
		{
			selectedCamera = GetComponent(typeof (Camera)) as Camera;
		}
		
		m_cameraTransform = selectedCamera.transform;	
		m_oldOrthographicSize = selectedCamera.orthographicSize;
		FitIntoBounds();
		
		ZennoNix.GameEventsManager.SharedInstance.FullScreenModeChanged += ScreenSizeUpdated;
	}
	
	private void ScreenSizeUpdated(int width, int height, bool isFullScreen)
	{
		FitIntoBounds();	
	}
	
	protected override void Update()
	{
		// Zooming changes the visible half-extents, so a position that was in bounds may no longer
		// be.
		if(m_oldOrthographicSize != selectedCamera.orthographicSize)
		{
			m_oldOrthographicSize = selectedCamera.orthographicSize;
			m_changed = true;
		}
		
		if(m_changed)
		{		
			FitIntoBounds();
			Active = true;
			m_changed = false;
		}
		else
		{
			Active = false;
		}			
	}
	
	public Vector3 Position
	{
		get { return m_cameraTransform.position; }
		set 
		{	
			// FitIntoBounds assigns Position again, so this setter re-enters once with the clamped
			// value. The second clamp gives the same value, the inequality test fails, and the
			// recursion stops.
			if(m_cameraTransform.position != value)
			{
				m_cameraTransform.position = value; 
				FitIntoBounds();
				m_changed = true;
			}
		}	
	}
	
	public void TranslateInScreenCoordinates(Vector2 startPoint, Vector2 delta, bool fitIntoBounds)
	{
		Vector3 worldStart = selectedCamera.ScreenToWorldPoint(startPoint);
		Vector3 worldEnd = selectedCamera.ScreenToWorldPoint(startPoint + delta);
		
		Vector3 worldDelta = worldEnd - worldStart;

		// Subtracting the world delta drags the scene: the world point under startPoint ends up
		// under startPoint + delta.
		m_cameraTransform.position -= worldDelta;
		
		if(delta != Vector2.zero)
		{
			m_changed = true;
		}
		
		// ZoomAroundPoint passes false for its first translation so the camera can leave bounds
		// briefly, and true for its second.
		if(fitIntoBounds)
		{
			FitIntoBounds();		
		}
	}
	
	public void FitIntoBounds()
	{
		if(selectedCamera != null)
		{
			Position = GetClampedPosition(Position);
		}	
	}
	
	private Vector3 GetClampedPosition(Vector3 position)
	{
		float screenHeight = selectedCamera.orthographicSize;
		float screenWidth = screenHeight * selectedCamera.aspect;
		
		float minWidth = panBoundaries.x + screenWidth;
		float maxWidth = panBoundaries.x + panBoundaries.width - screenWidth;
		// panBoundaries is read with y at the top edge and a negative height. For y = 0, height =
		// -1000 and orthographic size 200 this gives minHeight -800 and maxHeight -200.
		float minHeight = panBoundaries.y + panBoundaries.height + screenHeight;
		float maxHeight = panBoundaries.y - screenHeight;
		
		// When the view is wider or taller than the bounds, the range collapses to the bounds'
		// centre on that axis.
		if(minWidth > maxWidth)
		{
			minWidth = maxWidth = panBoundaries.center.x;	
		}
		if(minHeight > maxHeight)
		{
			minHeight = maxHeight = panBoundaries.center.y;	
		}
		
		Vector3 clampedPosition = new Vector3(Mathf.Clamp(position.x, minWidth, maxWidth), Mathf.Clamp(position.y, minHeight, maxHeight), position.z);
		return clampedPosition;
	}
}
