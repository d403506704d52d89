/*
 * Reaches static methods of an Android Java activity class through Unity's Java bridge and exposes
 * them through one lazily created instance. The constructor binds the Java class only when running
 * on Android. The startup URL is fetched synchronously and passed straight to the callback on the
 * calling thread. The Amazon-device flag is logged before it is returned.
 */
using System;
using log4net;
using UnityEngine;

public class AndroidNativeApp : INativeApp
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(AndroidNativeApp));
    private static AndroidNativeApp _instance = null;

    private static AndroidJavaObject _gameActivity;
    private static AndroidJavaObject _browserActivity;

    private AndroidNativeApp()
    {
        // Off Android both Java fields stay null.
        if (Application.platform != RuntimePlatform.Android) return;

        _browserActivity = new AndroidJavaClass("com.brilarex.fishing.GameActivity");
        _gameActivity = new AndroidJavaClass("com.brilarex.fishing.GameActivity");
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards, with no
    /// locking.
    /// </summary>
    public static INativeApp Shared()
    {
        if (_instance == null)
        {
            _instance = new AndroidNativeApp();
        }
        return _instance;
    }

    public void GetAppStartupUrl(Action<String> callback)
    {
	    String url = _browserActivity.CallStatic<String>("getStartUpURL");
	    callback(url);
    }

    public bool IsAmazonDevice()
    {
	    bool ret = _gameActivity.CallStatic<bool>("isAmazonDevice");
	    LOG.Info("IsAmazonDevice: "+ret);
	    return ret;
    }

	public void QuitApplication()
	{
		Application.Quit();
	}
}
