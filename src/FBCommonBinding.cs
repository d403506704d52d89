/*
 * Adapts the Facebook Unity SDK's FB calls to the IFBBinding interface through one lazily created
 * shared instance. Login, logout and dialog outcomes are not returned to the caller. Login and
 * logout are reported through FacebookManager.GetInstance(), and dialog results through
 * FacebookManager.CurrentSceneManager(). showDialog sends "apprequests" and "feed" to their SDK
 * dialogs, and static processors stored in static handler fields parse the raw results.
 * graphRequest issues a GET and passes the raw response text or error string to callbacks supplied
 * by the caller.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;
using IxleNor;
using Facebook;
using log4net;

public class FBCommonBinding : IFBBinding
{
	/// <summary>
	/// Private, so instances come only from Shared(). The assertion limits use to OS X and Windows
	/// players and editors, iOS and Android.
	/// </summary>
	private FBCommonBinding()
	{
		IxleNor.Debug.Assert( 
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android
			);
	}
	
	private static ILog LOG = LogManager.GetLogger(typeof(FBCommonBinding));

	private static IFBBinding _instance = null;
	/// <summary>
	/// Creates the instance on the first call and returns that same instance afterwards.
	/// </summary>
	public static IFBBinding Shared()
	{
		if( _instance == null ) 
		{
			_instance = new FBCommonBinding();
		}
		return _instance;
	}
	
	public void init(string appId, Action handler)
	{
		// The handler is not called here; it runs from inside the SDK's init callback.
		FB.Init(delegate() {handler();}, appId);
	}
	
	public bool isSessionValid()
	{
		return FB.IsLoggedIn;
	}
	
	public string getAccessToken()
	{
		return FB.AccessToken;
	}
	
	public void login()
	{
		// An empty permission array joins to an empty string, so this login asks for no extra
		// permissions.
		loginWithRequestedPermissions( new string[] {} );
	}
	
	public void loginWithRequestedPermissions( string[] permissions, string urlSchemeSuffix )
	{
		// This overload only fails an assertion, so callers must use the one-argument overload
		// instead.
		IxleNor.Debug.Assert( false, "method loginWithRequestedPermissions( string[] permissions, string urlSchemeSuffix ) is not implemented for common binding" );
	}
	
	public void loginWithRequestedPermissions( string[] permissions )
	{
		// The SDK takes permissions as one comma-separated string, e.g. {"email","user_friends"}
		// becomes "email,user_friends".
		string permissionsString = String.Join(",", permissions);
		
		FacebookDelegate loginDelegate = delegate(FBResult result)
		{
			// An SDK error fails the login and passes on the SDK's own error text.
			if(result.Error != null)
			{
				FacebookManager.GetInstance().facebookLoginDidFail(result.Error);
			}
			else
			{
				LOG.WarnFormat( "AccessTokenExpiresAt: {0}", FB.AccessTokenExpiresAt );
				// Only whether the token is empty is logged here, not its value.
				LOG.WarnFormat( "AccessToken: {0}", string.IsNullOrEmpty( FB.AccessToken ) ? "<empty>" : "<hidden>" );
				
				// A callback with no error but no session counts as a user cancel and is reported
				// as a failure with "cancelled".
				if(FB.IsLoggedIn)
				{
					FacebookManager.GetInstance().facebookLoginSucceeded(string.Empty);
				}
				else
				{
					FacebookManager.GetInstance().facebookLoginDidFail("cancelled");
				}
			}
		};
		FB.Login(permissionsString, loginDelegate);
	}
	
	public void logout()
	{
		// FB.Logout is called only when the SDK is initialized and logged in, but
		// facebookDidLogout is reported in either case.
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			FB.Logout ();
		}
		
		FacebookManager.GetInstance().facebookDidLogout(string.Empty);
	}
	
	/// <summary>
	/// ShowAppRequestDialog builds this once, and every later app request dialog reuses it. Each
	/// SDK callback forwards to it.
	/// </summary>
	private static Action<FBResult> m_appRequestResultHandler;
	
	public void showDialog(string dialogType, Dictionary<string, object> parameters)
	{
		// Dialog types are matched exactly and case-sensitively. Any other type is logged and
		// reported as a dialog failure, and no dialog opens.
		if (dialogType.Equals("apprequests"))
		{
			ShowAppRequestDialog(parameters);
		}
		else if (dialogType.Equals("feed"))
		{
			ShowFeedDialog(parameters);
		}
		else
		{
			string error = string.Format("Unexpected dialog type: {0}", dialogType);
			LOG.ErrorFormat(error);
			FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(error);
		}
	}
	
	/// <summary>
	/// Maps an app request result to one CurrentSceneManager callback. An SDK error, unparseable
	/// JSON or an unknown shape fails. Empty text and cancellations report not-completed. A JSON
	/// object with "request" and a "to" list reports completion.
	/// </summary>
	static void ProcessAppRequestDialogResult(FBResult result)
	{
		if(result.Error != null)
		{
			FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(result.Error);
		}
		else if(result.Text != null && result.Text.Equals(string.Empty))
		{
			// Empty response text counts as a cancel for app requests, while
			// ProcessFeedDialogResult counts it as success.
			LOG.InfoFormat("FB request dialog result is empty, so treat it as cancelled");
			FacebookManager.CurrentSceneManager().facebookDialogDidNotComplete(string.Empty);
		}
		else if(result.Text != null && !result.Text.Equals(string.Empty))
		{
			Dictionary<string,object> responseDict = result.Text.dictionaryFromJson();
			if( responseDict == null )
			{
				FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(string.Format("Invalid AppRequest dialog result, can not desirialize: {0}", result.Text));
			}
			else if (responseDict.ContainsKey("error") && responseDict["error"] is Dictionary<string, object>)
			{
				// For an error given as an object, facebookErrorCode 4201 is handled as a cancel.
				// Any other code, or no code, falls through to a failure that carries "message",
				// or "unknown" when that is missing or null.
				Dictionary<string, object> error = (Dictionary<string, object>)responseDict["error"];
				int error_code = 0;
				
				if (error.ContainsKey("facebookErrorCode")) {
					error_code = int.Parse(error["facebookErrorCode"].ToString());
					
					LOG.WarnFormat("facebookErrorCode: {0}", error_code);
					
					if (error_code == 4201) {
						LOG.InfoFormat("FB dialog was cancelled");
						FacebookManager.CurrentSceneManager().facebookDialogDidNotComplete(string.Empty);
						return;
					}
				}
				
				string errorMessage = "unknown";
				if (error.ContainsKey("message") && 
					error["message"] != null) 
				{
						errorMessage = error["message"].ToString();
				}
				
				LOG.WarnFormat("facebookError message: {0}", errorMessage);
				FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(errorMessage);
			}
			else if (responseDict.ContainsKey("error") && 
				(responseDict["error"] is string || responseDict["error"] is string))
			{
				// For an error given as a string, a cancel is recognised only by the substring
				// "4201" anywhere in the message.
				string errorMessage = responseDict["error"].ToString();
						
				LOG.WarnFormat("facebookError message: {0}", errorMessage);
					
				if (errorMessage.Contains("4201")) {		
					FacebookManager.CurrentSceneManager().facebookDialogDidNotComplete(string.Empty);
				} else {	
					FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(errorMessage);
				}
			}
			else if (responseDict.ContainsKey("cancelled"))
			{
				LOG.InfoFormat("FB dialog was cancelled");
				FacebookManager.CurrentSceneManager().facebookDialogDidNotComplete(string.Empty);
			}
			else if (responseDict.ContainsKey("request") && 
				responseDict.ContainsKey("to") && 
				responseDict["to"] is IList)
			{
				// Success needs both keys. Each recipient is converted with as string, so
				// non-string entries become null in the array.
				LOG.InfoFormat("FB dialog was success: {0}", responseDict["request"]);
				FacebookManager.CurrentSceneManager().facebookRequestDidComplete(responseDict["request"] as string, (responseDict["to"] as List<object>).ConvertAll<string>( iter => iter as string).ToArray());
			}
			else
			{
				FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(string.Format("Invalid AppRequest dialog result: {0}", result.Text));
			}
		}
		else 
		{
			// Reached only when Text is null and Error is null.
			FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(string.Format("Invalid AppRequest dialog result: empty"));
		}
	}
	
	private void ShowAppRequestDialog(Dictionary<string, object> parameters)
	{
		// Built once and stored in a static field, so every later app request dialog shares it.
		if( m_appRequestResultHandler == null ) 
		{
		m_appRequestResultHandler = delegate(FBResult result)
			{ 
				ProcessAppRequestDialogResult(result);
			};
		}

		// A missing key gives an empty message, while a value that is not a string gives null
		// through the as cast.
		string message = !parameters.ContainsKey("message") ? string.Empty : parameters["message"] as string;
		// Used only when the value is a string[]. A missing key or any other type passes null, so
		// no ids are excluded.
		string[] exclude_ids = !parameters.ContainsKey("exclude_ids") ? null : parameters["exclude_ids"] as string[];
		// Only the message and the excluded ids come from parameters; every other argument is
		// fixed as null or empty.
		FB.AppRequest(message, null, null, exclude_ids, null, string.Empty, string.Empty, delegate(FBResult result)
		{ 
			m_appRequestResultHandler(result);
		});
	}
	
	private static Action<FBResult> m_feedDialogResultHandlerAction;
	
	/// <summary>
	/// Maps a feed dialog result. An error or unparseable JSON fails, a "cancelled" key reports
	/// not-completed, and empty text or any other parsed JSON counts as completed.
	/// </summary>
	private static void ProcessFeedDialogResult(FBResult result)
	{
		if(result.Error != null)
		{
			FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(result.Error);
		}
		else if(result.Text != null && result.Text.Equals(string.Empty))
		{
			LOG.InfoFormat("FB feed dialog result is empty, but we treat it as success");
			FacebookManager.CurrentSceneManager().facebookDialogDidComplete(string.Empty);
		}
		else if(result.Text != null && !result.Text.Equals(string.Empty))
		{
			Dictionary<string,object> responseDict = result.Text.dictionaryFromJson();
			if( responseDict == null )
			{
				FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError(string.Format("Invalid dialog result, can not desirialize: {0}", result.Text));
			}
			else if (responseDict.ContainsKey("cancelled"))
			{
				LOG.InfoFormat("FB dialog was cancelled");
				FacebookManager.CurrentSceneManager().facebookDialogDidNotComplete(string.Empty);
			}
			else
			{
				LOG.InfoFormat("ShowFeedDialog completed: {0}", result.Text);
				FacebookManager.CurrentSceneManager().facebookDialogDidComplete(string.Empty);
			}
		}
		else
		{
			FacebookManager.CurrentSceneManager().facebookDialogDidFailWithError("Invalid dialog result: empty");
		}
	}

	private void ShowFeedDialog(Dictionary<string, object> parameters)
	{
		if( m_feedDialogResultHandlerAction == null ) 
		{
			m_feedDialogResultHandlerAction =  delegate(FBResult result)
			{
				ProcessFeedDialogResult(result);
			};
		}
		
		// Each key missing from parameters becomes an empty string, and a value that is not a
		// string becomes null.
		string link = !parameters.ContainsKey("link") ? string.Empty : parameters["link"] as string;
		string name = !parameters.ContainsKey("name") ? string.Empty : parameters["name"] as string;
		string caption = !parameters.ContainsKey("caption") ? string.Empty : parameters["caption"] as string;
		string description = !parameters.ContainsKey("description") ? string.Empty : parameters["description"] as string;
		string picture = !parameters.ContainsKey("picture") ? string.Empty : parameters["picture"] as string;;
		// Only link, name, caption, description and picture come from parameters. The first
		// argument and the trailing ones are fixed empty strings or null.
		FB.Feed(string.Empty, link, name, caption, description, picture, string.Empty, string.Empty, string.Empty, string.Empty, null,
		delegate(FBResult result)
		{ 
			m_feedDialogResultHandlerAction(result);
		});
	}	
	
	public void graphRequest(string path, string parameters, Action<string> succesHandler, Action<string> errorHandler)
	{
		// The query is joined after "?", e.g. path "me" with "fields=gender" requests
		// "me?fields=gender". Empty parameters leave a trailing "?".
		FB.API(string.Format("{0}?{1}", path, parameters), Facebook.HttpMethod.GET,
		delegate(FBResult result)
		{
			// Exactly one handler runs: the error handler with the SDK's error, else the success
			// handler with the text, else the error handler with a fixed message when both are
			// null.
			if(result.Error != null)
			{
				errorHandler(result.Error);
			}
			else if (result.Text != null) 
			{
				succesHandler(result.Text);
			}
			else
			{
				errorHandler("null result and error have been received");
			}
		});
	}
}
