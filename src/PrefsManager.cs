/*
 * Each property reads PlayerPrefs on every access and falls back to its default when the key is
 * missing. Each setter writes the value and saves at once. Booleans are stored as the ints 1 and
 * 0. Floats are stored as invariant-culture strings, so saved values read back the same on any
 * device locale. The camera position spreads over three keys, one per axis.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's settings kept in PlayerPrefs: sound, auto-reel, which site panels are open, the
/// accepted global-tournament policy and the site camera.
/// </summary>
public static class PrefsManager
{
	/// <summary>
	/// Used one axis at a time when that axis has never been saved.
	/// </summary>
	public static readonly Vector3 MANAGEMENT_CAMERA_POSITION_DEFAULT = new Vector3(0f, 0f, -10f);
	public const float MANAGEMENT_CAMERA_ZOOM_DEFAULT = 0.5f;

	public static bool IsSoundOn { get { return GetBool("isSoundOn", true); } set { SetBool("isSoundOn", value); } }
	public static bool IsMusicOn { get { return GetBool("isMusicOn", true); } set { SetBool("isMusicOn", value); } }
	public static bool IsAutoReelOn { get { return GetBool("isAutoReelOn", false); } set { SetBool("isAutoReelOn", value); } }
	public static bool IsClientsPanelOn { get { return GetBool("isClientsPanelOn", true); } set { SetBool("isClientsPanelOn", value); } }
	public static bool IsFriendsPanelOn { get { return GetBool("isFriendsPanelOn", true); } set { SetBool("isFriendsPanelOn", value); } }
	public static bool IsQuestsPanelOn { get { return GetBool("isQuestsPanelOn", true); } set { SetBool("isQuestsPanelOn", value); } }
	public static bool IsSpecResourcesPanelOn { get { return GetBool("isSpecResourcesPanelOn", false); } set { SetBool("isSpecResourcesPanelOn", value); } }
	public static bool IsGTPolicyAccepted { get { return GetBool("isGTPolicyAccepted", false); } set { SetBool("isGTPolicyAccepted", value); } }

	public static Vector3 ManagementCameraPosition
	{
		get
		{
			Vector3 d = MANAGEMENT_CAMERA_POSITION_DEFAULT;
			// Each axis falls back on its own; if only cameraX is saved, y and z come from the
			// default.
			return new Vector3(GetFloat("cameraX", d.x), GetFloat("cameraY", d.y), GetFloat("cameraZ", d.z));
		}
		set
		{
			SetFloat("cameraX", value.x);
			SetFloat("cameraY", value.y);
			SetFloat("cameraZ", value.z);
		}
	}

	public static float ManagementCameraZoom
	{
		get { return GetFloat("cameraZoom", MANAGEMENT_CAMERA_ZOOM_DEFAULT); }
		set { SetFloat("cameraZoom", value); }
	}

	private static bool GetBool(string key, bool defaultValue)
	{
		// Any non-zero int reads as true.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		// Saving on every write keeps the setting even if the app stops before PlayerPrefs would
		// otherwise write it.
		PlayerPrefs.Save();
	}

	private static float GetFloat(string key, float defaultValue)
	{
		float value;
		// A stored string that does not parse as an invariant-culture float gives the default.
		return PlayerPrefs.HasKey(key) && float.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	private static void SetFloat(string key, float value)
	{
		// The "R" format writes enough digits for the float to parse back to the same value.
		PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}
}
