// Stands in for the game's server.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class ServerErrors
	{
		public const string Unreachable = "unreachable";
		public const string SessionExpired = "session_expired";
		public const string UserNotFound = "user_not_found";
		public const string ProfileUpdatedOnAnotherDevice = "profile_updated_on_another_device";
		public const string FBProfileAlreadyExist = "fb_profile_already_exist";
		public const string BadRequest = "bad_request";
	}

	public class ServerException : Exception
	{
		public ServerException(string code, string message) : base(code + ": " + message)
		{
			Code = code;
		}

		public string Code { get; private set; }
	}

	public class LoginReply
	{
		public string UserId;
		public string Session;
		public string Profile;
		public string ProfileVersion;
		public int Revision;
		public bool GuestUpgraded;
		public List<JObject> Events = new List<JObject>();
	}

	public class ProfileReply
	{
		public string UserId;
		public string Profile;
	}

	public class TournamentStartReply
	{
		public string Code;
		public string TournamentId;
		public string SessionId;
		public DateTime StartTime;
		public int CastsLeft;
	}

	public class FishReply
	{
		public string Code;
		public string FishNumber;
		public string Species;
		public float Weight;
		public float Strength;
		public int CastsLeft;
	}
}
