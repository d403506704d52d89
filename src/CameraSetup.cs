/*
 * Wires the camera components together. It sets zoom limits from the pan bounds and screen size,
 * restores and saves the camera position and zoom through PrefsManager, and turns the pinch and
 * touch-pan controllers on or off every frame based on the site view's state. It also tracks
 * whether the camera has moved noticeably since the last left-button press, and offers helpers to
 * set the camera and test if a point is visible.
 */
using UnityEngine;
using System.Collections;

public class CameraSetup : MonoBehaviour{

	/// <summary>
	/// Used squared, so the move test fires past a distance of 20 world units.
	/// </summary>
	const float CAMERA_DISTANCE_SQR_TRESHOLD = 20.0f * 20.0f;
	const float CAMERA_ZOOM_TRESHOLD = 0.05f;
	
	private CameraPan m_cameraPan;
	private CameraZoom m_cameraZoom;
	
	private CameraMouseZoom mouseZoom;
	private CameraMouseTouchPan mouseTouchPanner;
	private CameraPinchZoom pinchZoomer;
	
	private Vector3 m_oldCameraPosition;
	private float m_oldCameraZoom;
	
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(CameraSetup));
	
	public bool HasCameraMovedSinceMouseDown { get; private set; }
	
	IEnumerator Start()
	{
		m_cameraPan = GetComponent<CameraPan>();
		m_cameraZoom = GetComponent<CameraZoom>();
		
		mouseTouchPanner = GetComponent<CameraMouseTouchPan>();
		pinchZoomer = GetComponent<CameraPinchZoom>();		
		mouseZoom = GetComponent<CameraMouseZoom>();
		
		// Mouse-wheel zooming is switched off for this camera setup.
		mouseZoom.enabled = false;
	
		ScreenProperties.RegisterScreenChangeCallback(CalculateZoomerOrthoSize);
		CalculateZoomerOrthoSize();
		
		pinchZoomer.ActiveChanged += HandlePinchZoomerActiveChanged;
		
	// Waits one frame so CameraPan and CameraZoom have run their own Start and cached the camera
	// references that Position and Zoom use.
	yield return null;

		m_cameraPan.Position = PrefsManager.ManagementCameraPosition;
		m_oldCameraPosition = m_cameraPan.Position;
		m_cameraPan.ActiveChanged += HandleCameraPanActiveChanged;

		m_cameraZoom.Zoom = PrefsManager.ManagementCameraZoom;
		m_oldCameraZoom = m_cameraZoom.Zoom;
		m_cameraZoom.ActiveChanged += HandleCameraZoomActiveChanged;
	}
	
	void CalculateZoomerOrthoSize ()
	{
		// Abs is taken because the pan rectangle's height is stored negative.
		float panHeight = Mathf.Abs(m_cameraPan.panBoundaries.height);
		float panWidth = Mathf.Abs(m_cameraPan.panBoundaries.width);

		float viewHeightZoomLimit = Mathf.Min(100.0f, panHeight / 2.0f);

		// This is the largest orthographic size whose view fits the bounds both across (width
		// divided by aspect) and down.
		float orthoViewWidth = Mathf.Min(panWidth / Camera.main.aspect, panHeight) / 2.0f;

		float dpi = ScreenProperties.DPI();
		float screenInInches = Screen.height / dpi;
		float scale = screenInInches / 5.8f;

		float minimumOrthoSize;
		float maximumOrthoSize;

		if(ScreenProperties.isDeviceHasSmallScreen())
		{
			// Each limit is the device-scaled base size, raised to at least viewHeightZoomLimit,
			// then capped at orthoViewWidth. For example, with pan 4000 × 2000, aspect 1.5, scale
			// 1 and a large screen: orthoViewWidth = min(2666, 2000) / 2 = 1000 and
			// viewHeightZoomLimit = 100, so the limits are 200 and 800.
			minimumOrthoSize = Mathf.Min(Mathf.Max(CAMERA_DISTANCE_SQR_TRESHOLD * scale, viewHeightZoomLimit), orthoViewWidth);
			maximumOrthoSize = Mathf.Min(Mathf.Max(1600.0f * scale, viewHeightZoomLimit), orthoViewWidth);
		}
		else
		{
			minimumOrthoSize = Mathf.Min(Mathf.Max(200.0f * scale, viewHeightZoomLimit), orthoViewWidth);
			maximumOrthoSize = Mathf.Min(Mathf.Max(800.0f * scale, viewHeightZoomLimit), orthoViewWidth);
		}


		m_cameraZoom.minOrthoSize = minimumOrthoSize;
		m_cameraZoom.maxOrthoSize = maximumOrthoSize;

		// The new limits take effect on CameraZoom's next Update.
		m_cameraZoom.ForceUpdate();
	}
	
	void HandlePinchZoomerActiveChanged (BaseController sender)
	{
		UpdateControllers();
	}

	void HandleCameraPanActiveChanged(BaseController sender)
	{
		SaveCameraPositionAndZoom();
	}

	void HandleCameraZoomActiveChanged(BaseController sender)
	{
		SaveCameraPositionAndZoom();
	}

	void SaveCameraPositionAndZoom()
	{
		PrefsManager.ManagementCameraPosition = m_cameraPan.Position;
		PrefsManager.ManagementCameraZoom = m_cameraZoom.Zoom;
	}

	void UpdateControllers()
	{
		bool active = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView != null && !GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.IsViewPassive;
		bool hover = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView != null && GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.IsMouseOverWithChildren;

		pinchZoomer.enabled = active;
		// Panning stays on after the pointer leaves the view once the camera has moved since the
		// press, so a drag already under way is not cut off.
		mouseTouchPanner.enabled = active && !pinchZoomer.Active && (hover || HasCameraMovedSinceMouseDown);
	}

	void Update()
	{
		UpdateControllers();

		DetectCameraMoved();
	}

	void OnDestroy()
	{
		ScreenProperties.UnRegisterScreenChangeCallback(CalculateZoomerOrthoSize);
	}
	
	private void DetectCameraMoved()
	{
		// A fresh left press resets the flag and snapshots position and zoom. The flag then
		// latches true until the next press once either threshold is passed.
		if(Input.GetMouseButtonDown(0))
		{
			HasCameraMovedSinceMouseDown = false;
			m_oldCameraPosition = m_cameraPan.Position;
			m_oldCameraZoom = m_cameraZoom.Zoom;
		}

		if(!HasCameraMovedSinceMouseDown)
		{
			if((m_oldCameraPosition - m_cameraPan.Position).sqrMagnitude > CAMERA_DISTANCE_SQR_TRESHOLD)
			{
				HasCameraMovedSinceMouseDown = true;
			}

			if(Mathf.Abs(m_oldCameraZoom - m_cameraZoom.Zoom) > CAMERA_ZOOM_TRESHOLD)
			{
				HasCameraMovedSinceMouseDown = true;
			}
		}
	}

	public void SetCameraPosition(Vector3 position)
	{
		m_cameraPan.Position = position;
	}
	
	public void SetCameraPositionXY(Vector3 position)
	{
		// Keeps the camera's current z so only the in-plane position changes.
		m_cameraPan.Position = new Vector3(position.x, position.y, m_cameraPan.Position.z);
	}
	
	public void SetCameraZoom(float zoom)
	{
		m_cameraZoom.Zoom = zoom;	
	}
	
	public bool IsWorldPointVisible(Vector3 point)
	{
		// Viewport x and y fall in 0–1 inside the view. A positive z means the point is in front
		// of the camera.
		Vector3 pos = Camera.main.WorldToViewportPoint(point);
	    Rect r = new Rect(0, 0, 1, 1);
	    bool within = r.Contains(pos) && pos.z > 0;
		return within;
	}
}
