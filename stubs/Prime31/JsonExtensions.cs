// Stands in for the Prime31 plug-ins' JSON helpers: JSON text to dictionaries, lists and plain values.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public static class JsonExtensions
	{
		/// <summary>The JSON object as a dictionary (objects nested as dictionaries, arrays as List&lt;object&gt;); null when the text is not a JSON object.</summary>
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			try
			{
				return JToken.Parse(json) is JObject o ? (Dictionary<string, object>)ToPlain(o) : null;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JTokenType.Array: return token.Select(ToPlain).ToList();
				case JTokenType.Null: case JTokenType.Undefined: return null;
				default: return ((JValue)token).Value;
			}
		}
	}
}
