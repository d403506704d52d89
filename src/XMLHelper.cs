using System.IO;
using System.Xml.Serialization;

public static class XMLHelper
{
	/// <summary>
	/// Reads an object of T from XML text with XmlSerializer (throws on malformed text).
	/// </summary>
	public static T LoadFromXMLText<T>(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(text))
		{
			return (T)serializer.Deserialize(reader);
		}
	}
}
