using System;

/// <summary>
/// The device's native side: the URL the app was started with, and quitting.
/// </summary>
public interface INativeApp
{
	void GetAppStartupUrl(Action<string> callback);
	bool IsAmazonDevice();
	void QuitApplication();
}
