using System;
using System.Collections.Generic;

/// <summary>The game's binding over a Facebook SDK; outcomes of login, logout and dialogs arrive through FacebookManager.</summary>
public interface IFBBinding
{
	void init(string appId, Action handler);
	bool isSessionValid();
	string getAccessToken();
	void login();
	void loginWithRequestedPermissions(string[] permissions);
	void loginWithRequestedPermissions(string[] permissions, string urlSchemeSuffix);
	void logout();
	void showDialog(string dialogType, Dictionary<string, object> parameters);
	void graphRequest(string path, string parameters, Action<string> succesHandler, Action<string> errorHandler);
}
