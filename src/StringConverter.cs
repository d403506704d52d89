using System;
using System.Globalization;

/// <summary>
/// Date texts exchanged with the server, the device and Facebook, independent of the culture.
/// </summary>
public class StringConverter
{
	public const string ISODateFormatter = "yyyy-MM-dd'T'HH:mm:ss'Z'";
	private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
	private const string FB_BIRTHDAY_FORMAT = "MM/dd/yyyy";

	private static StringConverter s_instance;

	public static StringConverter GetInstance()
	{
		return s_instance ?? (s_instance = new StringConverter());
	}

	public string DateTime2String(DateTime dateTime)
	{
		return dateTime.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads the text written by DateTime2String, or an ISO 8601 date (kept as UTC).
	/// </summary>
	public DateTime String2DateTime(string text)
	{
		DateTime result;
		if (DateTime.TryParseExact(text, DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
		{
			return result;
		}
		return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
	}

	/// <summary>
	/// Facebook gives "MM/DD/YYYY", or "MM/DD" when the year is hidden (year 1 then).
	/// </summary>
	public DateTime FBBirthdayString2DateTime(string birthday)
	{
		DateTime result;
		if (DateTime.TryParseExact(birthday, FB_BIRTHDAY_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
		{
			return result;
		}
		return DateTime.ParseExact(birthday, "MM/dd", CultureInfo.InvariantCulture).AddYears(1 - DateTime.Now.Year);
	}
}
