// Stands in for the game's own web script that deletes a handled Facebook app request (GET with object_id and access_token).
using System;
using System.Linq;

namespace Facebook
{
	public static class DeleteRequestScript
	{
		public const string ScriptPath = "/fb/delete_request.php";

		/// <summary>The reply ("true" when the request was there and is gone), or null when the address is not this script's.</summary>
		public static string Answer(string url)
		{
			string[] parts = url.Split(new[] { '?' }, 2);
			if (!parts[0].EndsWith(ScriptPath, StringComparison.Ordinal) || parts.Length < 2) return null;
			string id = parts[1].Split('&').Where(a => a.StartsWith("object_id=")).Select(a => Uri.UnescapeDataString(a.Substring(10))).FirstOrDefault();
			bool deleted = id != null && FB.DeleteRequest(id);
			Console.WriteLine("[fb script] delete " + id + ": " + deleted);
			return deleted ? "true" : "false";
		}
	}
}
