/*
 * Keeps a single modal window with a label as the loading indicator, shared through static fields.
 * Create builds it only if it does not exist yet. showLoading builds it if needed and enables it,
 * and hideLoading only disables it, so the window is reused.
 */
using UnityEngine;

namespace iGUI
{
	/// <summary>The loading indicator: a label over the whole screen that takes every click while shown.</summary>
	public static class iGUILoadingHelper
	{
		static iGUIWindow s_window;
		static iGUILabel s_indicator;

		public static bool isActive
		{
			// False both before the first Create and while the window is disabled.
			get { return s_window && s_window.enabled; }
		}

		public static iGUILabel indicator
		{
			get
			{
				Create();
				return s_indicator;
			}
		}

		/// <summary>
		/// Only opacity is applied from the arguments; the label's text is left as it is.
		/// </summary>
		public static void showLoading(iGUILoading type, float opacity)
		{
			Create();
			s_indicator.opacity = opacity;
			s_window.setEnabled(true);
		}

		public static void hideLoading()
		{
			if (s_window)
			{
				s_window.setEnabled(false);
			}
		}

		static void Create()
		{
			if (s_window)
			{
				return;
			}
			s_window = iGUIRoot.instance.addElement<iGUIWindow>(new Rect(0, 0, 1, 1));
			s_window.name = "loadingWindow";
			s_window.isModal = true;
			s_window.bringToFrontLate();
			s_indicator = s_window.addElement<iGUILabel>(new Rect(0.5f, 0.5f, 200, 40));
			s_indicator.name = "loadingIndicator";
			// Built disabled, so reading indicator alone never shows the window.
			s_window.setEnabled(false);
		}
	}
}
