using System;
using System.Collections.Generic;
using log4net;

/// <summary>
/// The game's Facebook session: initialises the binding, logs in and out, shows the request and feed dialogs, and hands
/// each outcome that the binding reports (the facebook* calls) to whoever asked. CancelFBRoutines drops the asks still
/// waiting, so a late answer reaches nobody.
/// </summary>
public class FacebookManager : GameObjectGameSingleton<FacebookManager>
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(FacebookManager));

	private Action<string> m_loginSucceeded;
	private Action<string> m_loginFailed;
	private Action m_dialogCompleted;
	private Action m_dialogCancelled;
	private Action<string> m_dialogFailed;
	private Action<string, string[]> m_requestCompleted;
	private bool m_initialized;

	public static new FacebookManager GetInstance()
	{
		return GameObjectGameSingleton<FacebookManager>.GetInstance();
	}

	/// <summary>The manager that gets the dialog outcomes for the scene now running; one serves every scene.</summary>
	public static FacebookManager CurrentSceneManager()
	{
		return GetInstance();
	}

	public event Action LoggedOut;

	public bool IsLoggedIn
	{
		get { return m_initialized && FBCommonBinding.Shared().isSessionValid(); }
	}

	public string AccessToken
	{
		get { return FBCommonBinding.Shared().getAccessToken(); }
	}

	/// <summary>Logs in (initialising the binding first); a cancelled login fails with "cancelled".</summary>
	public void Login(Action<string> succeeded, Action<string> failed)
	{
		m_loginSucceeded = succeeded;
		m_loginFailed = failed;
		Init(() => FBCommonBinding.Shared().login());
	}

	public void Logout()
	{
		Init(() => FBCommonBinding.Shared().logout());
	}

	/// <summary>The app request dialog; completed gets the request id and the recipients.</summary>
	public void ShowRequestDialog(Dictionary<string, object> parameters, Action<string, string[]> completed, Action cancelled, Action<string> failed)
	{
		SetDialogHandlers(null, cancelled, failed);
		m_requestCompleted = completed;
		Init(() => FBCommonBinding.Shared().showDialog("apprequests", parameters));
	}

	/// <summary>The feed dialog: a post on the player's wall.</summary>
	public void ShowFeedDialog(Dictionary<string, object> parameters, Action completed, Action cancelled, Action<string> failed)
	{
		SetDialogHandlers(completed, cancelled, failed);
		Init(() => FBCommonBinding.Shared().showDialog("feed", parameters));
	}

	public void CancelFBRoutines()
	{
		LOG.Info("CancelFBRoutines");
		m_loginSucceeded = null;
		m_loginFailed = null;
		SetDialogHandlers(null, null, null);
	}

	#region Outcomes reported by the binding

	public void facebookLoginSucceeded(string message)
	{
		LOG.Info("facebookLoginSucceeded");
		Action<string> handler = m_loginSucceeded;
		m_loginSucceeded = null;
		m_loginFailed = null;
		if (handler != null)
		{
			handler(AccessToken);
		}
	}

	public void facebookLoginDidFail(string error)
	{
		LOG.Warn("facebookLoginDidFail: " + error);
		Action<string> handler = m_loginFailed;
		m_loginSucceeded = null;
		m_loginFailed = null;
		if (handler != null)
		{
			handler(error);
		}
	}

	public void facebookDidLogout(string message)
	{
		LOG.Info("facebookDidLogout");
		if (LoggedOut != null)
		{
			LoggedOut();
		}
	}

	public void facebookDialogDidComplete(string message)
	{
		Action handler = m_dialogCompleted;
		SetDialogHandlers(null, null, null);
		if (handler != null)
		{
			handler();
		}
	}

	public void facebookRequestDidComplete(string requestId, string[] recipients)
	{
		Action<string, string[]> handler = m_requestCompleted;
		SetDialogHandlers(null, null, null);
		if (handler != null)
		{
			handler(requestId, recipients);
		}
	}

	public void facebookDialogDidNotComplete(string message)
	{
		Action handler = m_dialogCancelled;
		SetDialogHandlers(null, null, null);
		if (handler != null)
		{
			handler();
		}
	}

	public void facebookDialogDidFailWithError(string error)
	{
		LOG.Warn("facebookDialogDidFailWithError: " + error);
		Action<string> handler = m_dialogFailed;
		SetDialogHandlers(null, null, null);
		if (handler != null)
		{
			handler(error);
		}
	}

	#endregion

	private void SetDialogHandlers(Action completed, Action cancelled, Action<string> failed)
	{
		m_dialogCompleted = completed;
		m_dialogCancelled = cancelled;
		m_dialogFailed = failed;
		m_requestCompleted = null;
	}

	private void Init(Action then)
	{
		if (m_initialized)
		{
			then();
			return;
		}
		FBCommonBinding.Shared().init(new ConfigReader("_Configs/facebook").GetValue("app_id"), () => {
			m_initialized = true;
			then();
		});
	}
}
