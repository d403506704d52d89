/*
 * Runs the startup sequence in Start: debug culture, catalog load, exception handler, analytics
 * subscription to game events, then the login scene.
 */
using UnityEngine;
using IxleNor.Common;
using ZennoNix;
using Debug = UnityEngine.Debug;
using ZennoNix.Catalog;
using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;
using IxleNor.Statistics.Google;
using IxleNor.Statistics.Google.Events;

public class StartupLogicDirector : MonoBehaviour {

	void Start ()
	{
		CultureFormatTest.InitDebugCulture();

        CatalogManager.Initialize("_Catalog/Catalog");

		// Any exception logged after this point, including from the analytics subscription or the
		// scene load below, opens the bug report screen.
		ExceptionsHandlerInitializer.InitializeAssertsAndExceptionsHandler();
        
		GoogleAnaliticsManager.GetInstance().SubscribeForGameEvents();


        SceneLoader.LoginSceneParams loginParams = new SceneLoader.LoginSceneParams();
		SceneLoader.LoadLoginLevel(loginParams);
	}
}
