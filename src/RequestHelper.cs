using System;
using System.Collections.Generic;
using log4net;
using ZennoNix;

/// <summary>Invites Facebook friends to be neighbours through the app request dialog.</summary>
public static class RequestHelper
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(RequestHelper));

	/// <summary>
	/// Shows the request dialog to friends not in excludeIds; on success gives the request id, the recipients' ids and
	/// their names (read from the Graph; an id whose name cannot be read stands for it).
	/// </summary>
	public static void RequestNewFriends(string[] excludeIds, Action<string, string[], string[]> succeeded, Action cancelled, Action<string> failed)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["message"] = Localization.Translate("IDS_FRIEND_REQUEST_MESSAGE");
		parameters["exclude_ids"] = excludeIds;
		FacebookManager.GetInstance().ShowRequestDialog(parameters, (requestId, recipients) => {
			LOG.Info("Request " + requestId + " sent to " + recipients.Length + " friends");
			string[] names = new string[recipients.Length];
			RequestNames(recipients, names, 0, () => succeeded(requestId, recipients, names));
		}, cancelled, failed);
	}

	private static void RequestNames(string[] ids, string[] names, int index, Action done)
	{
		if (index >= ids.Length)
		{
			done();
			return;
		}
		FBRequestsHelper.instance.RequestProfileFields(ids[index], new[] { "name" }, result => {
			names[index] = result["name"] as string ?? ids[index];
			RequestNames(ids, names, index + 1, done);
		}, error => {
			LOG.Warn("Name of " + ids[index] + " is not read: " + error);
			names[index] = ids[index];
			RequestNames(ids, names, index + 1, done);
		});
	}
}
