/*
 * Turns Unity assert and exception log messages into a switch to the bug report scene, and sets up
 * log4net with an appender that takes only error-level events.
 * InitializeAssertsAndExceptionsHandler builds the log callback once, keeps it in the static
 * ReportLogHandler, and registers it on every call. When the callback fires, ShowBugReportScreen
 * first logs the current profile as JSON. It then destroys the scene's GameObjects except a few
 * looked up by name, and finally asks SceneLoader to open the bug report screen with the chosen
 * problem kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using ZennoNix;
using ZennoNix.UserProfile;
using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;

public class ExceptionsHandlerInitializer
{
    private static ILog LOG = LogManager.GetLogger(typeof(ExceptionsHandlerInitializer));

    public static void InitializeAssertsAndExceptionsHandler()
    {
        // The lambda is built only while the field is null, so later calls register the same
        // delegate instance instead of a new closure.
        if (ReportLogHandler == null)
        {
            ReportLogHandler = (string logString, string stackTrace, LogType type) =>
            {
                                
                if (type.Equals(LogType.Assert) || type.Equals(LogType.Exception))
				{
					LOG.Warn(logString + ":\n" + stackTrace);

					// The problem kind is chosen by a substring search of the message text. A
					// message such as "UserNameCollisionException: name taken" maps to
					// USERNAME_COLLISION_EXCEPTION, and any other assert or exception maps to
					// UNEXPECTED_EXCEPTION.
					if (logString.Contains("UserNameCollisionException"))
					{
						ShowBugReportScreen(BugReportSceneParams.KindOfProblem.USERNAME_COLLISION_EXCEPTION);
					}
					else
					{
						ShowBugReportScreen(BugReportSceneParams.KindOfProblem.UNEXPECTED_EXCEPTION);
					}
				}
            };
        }

        Application.RegisterLogCallback(ReportLogHandler);


		ReportLogAppender reportLogAppender = new ReportLogAppender();
		reportLogAppender.Name = "ReportLogAppender";
		// With an Error threshold the appender receives only Error and Fatal events, so the Warn
		// written by the callback above never reaches it.
		reportLogAppender.Threshold = log4net.Core.Level.Error;

		PatternLayout layOut = new PatternLayout();
		layOut.ConversionPattern = "%date [%thread] %-5level %logger - %message%n";
		layOut.ActivateOptions();
		reportLogAppender.Layout = layOut;

		reportLogAppender.ActivateOptions();

		BasicConfigurator.Configure(reportLogAppender);
    }

    /// <summary>
    /// Checks each singleton for null before using it, and catches any exception from fetching or
    /// serializing the profile, so this step cannot stop the bug report flow that calls it.
    /// </summary>
    static void LogCurrentProfile()
    {
        LOG.Info("Trying to log current profile:");
        
        try
        {
            if (UserProfileManager.GetInstance() != null)
            {
                if (ProfileDeserializer.GetInstance() != null)
                {
                    UPUser user = UserProfileManager.GetInstance().GetProfile();

                   if (user != null)
                   {
                       string profileString = ProfileDeserializer.GetInstance().SerializeProfile2JSON(user);
                       LOG.Info(profileString);
                   }
                   else
                   {
                       LOG.Info("User profile is null");
                   }
                }
                else
                {
                    LOG.Info("ProfileDeserializer has no instance");
                }
            }
            else
            {
                LOG.Info("UserProfileManager has no instance");
            }
        }
        catch (Exception e)
        {
            LOG.Info("Failed to log current profile: " + e.GetType() + " " + e.Message + ":\n" +  e.StackTrace);
        }

    }

	public static void ShowBugReportScreen(BugReportSceneParams.KindOfProblem problemType)
	{
        LogCurrentProfile();

		GameObject[] allGameObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		List<GameObject> gameObjectsToLeaveInScene = new List<GameObject>();
		GameObject reportLogGameObject = GameObject.Find("LogReport");
		if (reportLogGameObject != null)
		{
			gameObjectsToLeaveInScene.Add(reportLogGameObject);
		}
		GameObject logManagerGameObject = GameObject.Find("MilerixLogManager");
		if (logManagerGameObject != null)
		{
			gameObjectsToLeaveInScene.Add(logManagerGameObject);
		}
		GameObject userProfileManagerGameObject = GameObject.Find("ProfileManager");
		if (userProfileManagerGameObject != null)
		{
			gameObjectsToLeaveInScene.Add(userProfileManagerGameObject);
		}
        GameObject audioManagerGameObject = GameObject.Find("AudioManager");
        if (audioManagerGameObject != null)
        {
            gameObjectsToLeaveInScene.Add(audioManagerGameObject);
        }
		
		foreach (GameObject gameObject in allGameObjects)
		{
			// IndexOf compares references, so only the exact objects returned by GameObject.Find
			// survive; other objects with the same names are destroyed.
			if (gameObjectsToLeaveInScene.IndexOf(gameObject) == -1)
			{
				GameObject.Destroy(gameObject);
			}
		}
        
		BugReportSceneParams paramsForBugsScene = new BugReportSceneParams();
		paramsForBugsScene.ProblemType = problemType;
        SceneLoader.ShowBugReportScreen(paramsForBugsScene);
	}

    private static Application.LogCallback ReportLogHandler;
     
}
