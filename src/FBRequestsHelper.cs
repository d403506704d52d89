/*
 * Builds Graph API profile requests on top of FBCommonBinding and turns the raw reply text into
 * parsed dictionaries or GraphRequestError values. RequestProfileFields composes a fields query
 * and sends it through graphRequest. It then checks the parsed reply for known error shapes and
 * missing required fields before calling the result handler. Transport errors are sorted by
 * IsNetworkErrorDescription and by status text into network, token-expired or generic errors.
 * CloseFriendRequest asks a server from a balancer pool to delete an app request, and drops that
 * address from the pool if the call fails.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using log4net;
using IxleNor;
using IxleNor.Common;

public class FBRequestsHelper
{
	public FBRequestsHelper (){}

	private static ILog LOG = LogManager.GetLogger(typeof(FBRequestsHelper));
	
	/// <summary>
	/// Read from the shared binding on every access rather than stored.
	/// </summary>
	public string accessToken{
		get{
			return FBCommonBinding.Shared().getAccessToken();
		}
	}

    private static FBRequestsHelper _instance = null;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static FBRequestsHelper instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FBRequestsHelper();
            }
            return _instance;
        }
    }

	/// <summary>
	/// Only formats the Graph picture address for a user at the given pixel size; no request is
	/// made. For example, user "42" at 50 by 60 ends in "42/picture?width=50&amp;height=60".
	/// </summary>
	public static string GetUserAvatarUrl(string userID, int width, int height)
	{
		return string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}", userID, width, height);
	}

	public static void CloseFriendRequest(string requestId, MonoBehaviour monoBehaviour)
	{
		string access_token = instance.accessToken;
		
		// The deletion script's path is read from the "_Configs/rest_del" config under
		// "script_path" and appended directly to the pool address.
		ConfigReader configReader = new ConfigReader ("_Configs/rest_del");
		string scriptPath = configReader.GetValue ("script_path");
		
		// Kept in serverAddr so that the failure callback removes exactly the server this request
		// used.
		string serverAddr = ZennoNix.Balancer.GetInstance().ApacheServerSSLPool.GetAddress();
		string apacheServer = serverAddr + scriptPath;
		WWWController wwwController = WWWController.CreateInstance();
		// Both callbacks destroy the controller, so it lives only for this one request.
		wwwController.RequestUrl( 
			string.Format("{0}?object_id={1}&access_token={2}", apacheServer, requestId, access_token),
			delegate(string result)
			{
				LOG.Debug("Deleting apprequest successful: " + requestId);
				wwwController.DestroyInstance();
			}, 
			delegate(string error)
			{
				// Network-type failures are logged as warnings and others as errors. In both cases
				// the server address is then removed from the pool.
				if (IsNetworkErrorDescription( error)) {
					LOG.Warn("Deleting apprequest failed: " + requestId + ", " + error);
				}
				else 
				{
					LOG.Error("Deleting apprequest failed: " + requestId + ", " + error);
				}
				
				
				ZennoNix.Balancer.GetInstance().ApacheServerSSLPool.RemoveAddress(serverAddr);
				wwwController.DestroyInstance();
			}
		);
	}	

	public void RequestProfileFields( string name, string[] fields, Action<Dictionary<string, object>> resultHandler, Action<GraphRequestError> errorHandler )
    {
		RequestProfileFields( name, fields, null, resultHandler, errorHandler );
    }

	/// <summary>
	/// Only required fields are checked in the reply; optional fields are requested but not
	/// checked.
	/// </summary>
	public void RequestProfileFields( string name, string[] fields, string[] optionalFields, Action<Dictionary<string, object>> resultHandler, Action<GraphRequestError> errorHandler )
    {
		LOG.Debug( "RequestProfileFields, name: " + name );
		
        // compose params
        string parametersString = string.Empty;
        string fieldsString = string.Empty;
        // For example, fields {"id","name"} with optional {"email"} gives "fields=id,name,email".
        // Optional fields alone give "fields=email", and neither gives an empty string.
        if( fields != null && fields.Length > 0 )
        {
            parametersString += "fields=";
            fieldsString = string.Join( ",", fields );
            parametersString += fieldsString;
        }
        if( optionalFields != null && optionalFields.Length > 0 )
        {
            if( fieldsString.Equals( string.Empty ) )
            {
                fieldsString = string.Join( ",", optionalFields );
                parametersString += "fields=";
                parametersString += fieldsString;
            }
            else
            {
                // fieldsString is overwritten with the optional list here, so it no longer holds
                // the required names. The later missing-field check reads the required names from
                // fields instead.
                fieldsString = string.Join( ",", optionalFields );
                parametersString += ("," + fieldsString);
            }
        }
		

        graphRequest( name, parametersString,
		delegate(string result)
		{
			LOG.Debug( "RequestProfileFields complete" );
			
            if( result != null && !result.Equals( string.Empty ) )
            {
				LOG.Debug( "RequestProfileFields, Text: " + result );
				
                var resultTable = result.dictionaryFromJson();
				Dictionary<string, object> errorTable = null;
				// A Graph error may come wrapped under "error" or at top level. The codes are
				// therefore read from the inner object when it exists, else from the whole reply.
				if (resultTable.ContainsKey("error") && resultTable["error"] is Dictionary<string, object>)
				{
					errorTable = resultTable["error"] as Dictionary<string, object>;
				}
				else
				{
					errorTable = resultTable;
				}
				
				// errorTable could look: {"error":{"message":"(#190) Error validating access token: The user changed the password.","type":"OAuthException","code":190,"error_subcode":460}}
				if (errorTable != null && (errorTable.ContainsKey("code") && (int.Parse(errorTable["code"].ToString()) == 190) &&
					errorTable.ContainsKey("error_subcode") && (int.Parse(errorTable["error_subcode"].ToString()) == 460)))
				{
					// Code and subcode must both match; code 190 alone falls through to the later
					// checks.
					LOG.Warn("RequestProfileFields failed due to changed password, code = 160, error_subcode = 460");
					errorHandler(new GraphRequestError( GraphRequestError.ErrorCode.PasswordWasChanged ));
				}
				// errorTable could looke: {"error":{"message":"Sorry, the page you requested was not found.","type":"GraphMethodException","code":100}}
				else if (errorTable != null && (errorTable.ContainsKey("code") && (int.Parse(errorTable["code"].ToString()) == 100) &&
					errorTable.ContainsKey("type") && errorTable["type"] is string && (((string)errorTable["type"]).Equals("GraphMethodException"))))
				{
					// Code 100 counts as denied only when "type" is exactly the string
					// "GraphMethodException".
					LOG.Warn("RequestProfileFields failed due to access rights");
					errorHandler(new GraphRequestError( GraphRequestError.ErrorCode.Denieded ));
				}
				else if (!fieldsString.Equals(string.Empty) && fields != null && Array.Exists( fields, field => !resultTable.ContainsKey(field)))
				{
					// Fails when any required field is missing from the top-level reply. For
					// example, fields {"age_range"} with a reply lacking that key ends here. The
					// received table is then logged at error level.
					string error = "RequestProfileFields failed, some of the requested field have not been received";
					LOG.Warn( error );
					LOG.Warn( "RequestProfileFields, requested fields: " + fieldsString );
					LOG.Error( "RequestProfileFields, received table: " + HashtableHelper.DictionaryToString( resultTable ));
					errorHandler(new GraphRequestError( error ));
				}
				else
				{
					LOG.Debug( "RequestProfileFields successful" );
					// Also reached when no required fields were requested, because then there is
					// nothing to check.
					resultHandler( resultTable );
				}
            }
            else
			{
				// A null or empty body counts as a failure, even though the transport reported
				// success.
				string error = "RequestProfileFields failed, empty result has been received";
				LOG.Warn( error );
				errorHandler(new GraphRequestError( error ));
			}
		},
		delegate(string error)
		{
			// Network-type strings are checked first. Then "400 bad request", "403 forbidden" or
			// "invalid argument" in any letter case becomes TokenExpired. Anything else becomes a
			// generic error with the raw text.
			if( IsNetworkErrorDescription( error ) )
			{
				errorHandler(new GraphRequestError(GraphRequestError.ErrorCode.NetworkError, error));
			}
			else if (error.ToLower().Contains("400 bad request") || error.ToLower().Contains("403 forbidden") ||
				error.ToLower().Contains("invalid argument"))
			{
				errorHandler(new GraphRequestError(GraphRequestError.ErrorCode.TokenExpired, error));
			}
			else
			{
				errorHandler(new GraphRequestError(error));
			}
		});
   }    


	public void graphRequest(string path, string parameters, Action<string> succesHandler, Action<string> errorHandler)
	{
		// Passes the call to the shared binding unchanged; its callbacks receive raw text, not
		// parsed data.
		FBCommonBinding.Shared().graphRequest(path, parameters, succesHandler, errorHandler);
	}

    /// <summary>
    /// Classifies by substring. Exception class names and "SSL error" are matched case-sensitively,
    /// and phrases are matched in lower case against the lowered text. HTTP 404, 500 and 503 status
    /// texts also count, e.g. "503 Service Unavailable" returns true.
    /// </summary>
    public static bool IsNetworkErrorDescription( string error )
    {
        return  error.Contains( "FileNotFoundException" ) ||
            error.ToLower().Contains( "timed out" ) ||
                error.ToLower().Contains( "time out" ) ||
                error.ToLower().Contains( "hostname could not be found" ) ||
                error.ToLower().Contains( "reset by peer" ) ||

                error.Contains( "UnknownHostException" ) ||
                error.Contains( "SocketTimeoutException" ) ||
                error.ToLower().Contains( "internet connection appears to be offline" ) ||
                error.Contains( "SSL error" ) ||
                error.Contains( "ConnectException" ) ||
                error.ToLower().Contains( "connection was lost" ) ||
                error.ToLower().Contains( "404 not found" ) ||
                error.Contains( "IOException" ) ||
                error.ToLower().Contains( "could not connect to the server" ) ||
                error.ToLower().Contains( "bad file descriptor" ) ||
                error.ToLower().Contains( "problem communicating with the secure web proxy server" ) ||
                error.Contains( "EOFException" ) ||
                error.Contains( "SocketException" ) ||
                error.ToLower().Contains( "rejected because no crossdomain.xml policy file was found" ) ||
                error.Contains( "SSLHandshakeException" ) ||
                error.ToLower().Contains( "500 internal server error" ) ||
                error.Contains( "SSLException" ) ||
                error.Contains( "SSLProtocolException" ) ||
                error.ToLower().Contains( "503 service unavailable" ) ||
                error.ToLower().Contains( "problem establishing a secure tunnel through the web proxy server" ) ||
                error.ToLower().Contains( "failed downloading" ) ||
                error.ToLower().Contains( "server with the specified hostname could not be found" );
    }
}
