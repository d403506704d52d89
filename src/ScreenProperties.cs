/*
 * Converts the screen's pixel size into a virtual size by dividing by a scale derived from DPI,
 * computed lazily on first use. Width and Height recheck the live Screen size on every call, so a
 * resize recomputes the scale and fires registered callbacks from inside whichever call noticed
 * it. Each new scale is also pushed to iGUIRoot.
 */
using UnityEngine;
using log4net;
using System;
using iGUI;

public static class ScreenProperties {
	private static ILog LOG = LogManager.GetLogger(typeof(ScreenProperties));

	/// <summary>
	/// Virtual-unit thresholds: under 800 wide or 600 high is small, at most 480 wide or 320 high
	/// is uber small, and the scale search keeps at least 480x320.
	/// </summary>
	private static float UBER_SMALL_SCREEN_VIRT_WIDTH = 480.0f;
	private static float UBER_SMALL_SCREEN_VIRT_HEIGHT = 320.0f;
	private static float SMALL_SCREEN_VIRT_WIDTH = 800.0f;
	private static float SMALL_SCREEN_VIRT_HEIGHT = 600.0f;
	private static float MIN_SCREEN_VIRT_WIDTH = 480.0f;
	private static float MIN_SCREEN_VIRT_HEIGHT = 320.0f;
	
	/// <summary>
	/// Also stands in when Screen.dpi reports 0.
	/// </summary>
	private static float BASE_DPI = 150.0f;

	private static float screenScale = 1f;
	/// <summary>
	/// Pixel size recorded at the last scale adjustment; DetectResize compares the live Screen size
	/// against these.
	/// </summary>
	private static float screenWidth = 0f;
	private static float screenHeight = 0f;
	private static bool initialized = false;
	private static Action onScreenSizeChanged = null;
	private static Action<int,int> onScreenPixelSizeChanged = null;

	public static bool isDeviceHasSmallScreen() {
		Init ();
		return Height() < SMALL_SCREEN_VIRT_HEIGHT || Width() < SMALL_SCREEN_VIRT_WIDTH;
	}	
	
	public static bool isDeviceHasUberSmallScreen() {
		Init ();
		return Height() <= UBER_SMALL_SCREEN_VIRT_HEIGHT || Width() <= UBER_SMALL_SCREEN_VIRT_WIDTH;
	}

	public static float Width() {
		Init ();
		DetectResize ();
		return screenWidth/screenScale;
	}
	
	public static float Height() {
		Init ();
		DetectResize ();
		return screenHeight/screenScale;
	}
	
	public static float DPI() {
		Init ();
		return (Screen.dpi == 0) ? (BASE_DPI) : Screen.dpi;
	}
	
	public static float Scale() {
		Init ();
		return screenScale;
	}

	private static void Init() {
		if (!initialized) {
			LOG.Info ("Initializing screen properties");
			AdjustScreenScale ();
		}
	}

	public static void RegisterScreenChangeCallback(Action callback) {
		onScreenSizeChanged += callback;
	}

	public static void RegisterScreenChangeCallback(Action<int,int> callback) {
		onScreenPixelSizeChanged += callback;
	}

	public static void UnRegisterScreenChangeCallback(Action callback) {
		onScreenSizeChanged -= callback;
	}
	
	public static void UnRegisterScreenChangeCallback(Action<int,int> callback) {
		onScreenPixelSizeChanged -= callback;
	}
	
	public static void DetectResize() {
		if (screenWidth != Screen.width || screenHeight != Screen.height) {
			// A size with either side equal to 1 is ignored and the old size kept, so a later real
			// size still triggers the change.
			if (Screen.width != 1 && Screen.height != 1) {
				LOG.Warn ("Screen size changed");
				AdjustScreenScale ();
				if (onScreenSizeChanged!=null) {
					onScreenSizeChanged();
				}
				if (onScreenPixelSizeChanged!=null) {
					// This callback gets pixel sizes, not the virtual sizes Width and Height
					// return.
					onScreenPixelSizeChanged((int) screenWidth, (int) screenHeight);
				}
			} else {
				LOG.Debug ("Screen size changed to 1x1, do not reinitializing.");	
			}
		}
	}

	public static void AdjustScreenScale() {
		// Set first because the closing log calls go back through Init and would otherwise recurse
		// into this method.
		initialized = true;
		LOG.Info ("Adjusting screen scale");

		float dpiScale = DPI () / BASE_DPI;
		// Rounds down to a 0.5 step, e.g. 320 dpi gives 2.13, then 2.0.
		dpiScale = Mathf.Floor (dpiScale * 2.0f) / 2.0f;
		
		// Steps down from dpiScale by 0.5 and keeps the first scale whose virtual size is still at
		// least 480x320. For example, 800x480 at 2.0 gives 400x240, which is too small, while 1.5
		// gives 533x320, which fits. If dpiScale is 1 or less, or nothing fits, screenScale falls
		// back to 1.
		bool fits = false;
		for (float scale = dpiScale; scale > 1f; scale -= 0.5f) {
			float vWidth = Screen.width/scale;
			float vHeight = Screen.height/scale;
			if (vWidth >= MIN_SCREEN_VIRT_WIDTH && vHeight >= MIN_SCREEN_VIRT_HEIGHT) {
				screenScale = scale;
				iGUIRoot.setAllRootDpiScale(screenScale);
				fits = true;
				break;
			}
		}
		// When nothing fits, the scale returns to 1 and iGUIRoot is updated only if the scale was
		// not already 1.
		if (!fits && screenScale != 1f) {
			screenScale = 1f;
			iGUIRoot.setAllRootDpiScale(screenScale);
		}

		// Recorded before the logging below so the Width and Height calls there see no change in
		// DetectResize.
		screenWidth = Screen.width;
		screenHeight = Screen.height;

		LOG.InfoFormat ("Actual screen size: {0}x{1}", Screen.width, Screen.height);
		LOG.InfoFormat ("Actual dpi: {0}({1})", DPI (), Screen.dpi);
		LOG.InfoFormat ("Calculated screen scale:{0}", screenScale);
		LOG.InfoFormat ("Virtual screen size: {0}x{1}", Width (), Height ());
		LOG.InfoFormat ("Small screen: {0}", isDeviceHasSmallScreen ());
		LOG.InfoFormat ("Uber small screen: {0}", isDeviceHasUberSmallScreen ());
	}
}
