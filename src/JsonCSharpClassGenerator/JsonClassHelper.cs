using Newtonsoft.Json.Linq;

namespace JsonCSharpClassGenerator
{
	/// <summary>
	/// Reads fields of parsed JSON (Newtonsoft JObject).
	/// </summary>
	public static class JsonClassHelper
	{
		/// <summary>
		/// The field's token as T, or null when the object lacks the field or it is not a T.
		/// </summary>
		public static T GetJToken<T>(JObject obj, string field) where T : JToken
		{
			JToken token;
			return obj != null && obj.TryGetValue(field, out token) ? token as T : null;
		}

		/// <summary>
		/// A JSON object as a JObject; null for a missing token or JSON null.
		/// </summary>
		public static object ReadObject(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null)
			{
				return null;
			}
			return token as JObject;
		}
	}
}
