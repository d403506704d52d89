/*
 * Converts UPUser and UPProfile objects to and from JSON with Newtonsoft.Json, and every method
 * uses the one settings object of the single shared instance, so text written by one method is
 * read back by another under the same culture and constructor rules.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZennoNix.UserProfile;

/// <summary>
/// Turns users and profiles into their JSON and back.
/// </summary>
public class ProfileDeserializer
{
	private static readonly ProfileDeserializer s_instance = new ProfileDeserializer();

	/// <summary>
	/// AllowNonPublicDefaultConstructor lets the deserializer build types whose parameterless
	/// constructor is not public; the invariant culture keeps numbers and dates in the same text
	/// form on every device.
	/// </summary>
	private readonly JsonSerializerSettings m_settings = new JsonSerializerSettings {
		ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		Culture = CultureInfo.InvariantCulture
	};

	public static ProfileDeserializer GetInstance()
	{
		return s_instance;
	}

	public string Serialize2JSON(UPUser user)
	{
		return JsonConvert.SerializeObject(user, m_settings);
	}

	public string SerializeProfile2JSON(UPUser user)
	{
		return SerializeProfile(user.Profile);
	}

	public string SerializeProfile(UPProfile profile)
	{
		return JsonConvert.SerializeObject(profile, m_settings);
	}

	/// <summary>
	/// Throws JsonReaderException on text that is not JSON.
	/// </summary>
	public UPProfile DeserializeProfileFromJSON(string json)
	{
		return JsonConvert.DeserializeObject<UPProfile>(json, m_settings);
	}

	public UPUser DeserializeUserFromJSON(string json)
	{
		return JsonConvert.DeserializeObject<UPUser>(json, m_settings);
	}

	public UPUser DeserializeUserFromObject(JObject json)
	{
		return json.ToObject<UPUser>(JsonSerializer.Create(m_settings));
	}
}
