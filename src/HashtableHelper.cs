using System.Collections;
using System.Collections.Generic;
using System.Text;

public static class HashtableHelper
{
	/// <summary>
	/// Readable text of a parsed JSON table, nested tables and lists included.
	/// </summary>
	public static string DictionaryToString(this IDictionary<string, object> table)
	{
		StringBuilder text = new StringBuilder();
		Append(text, table);
		return text.ToString();
	}

	/// <summary>
	/// The value at a path of keys through nested tables, or null when a key is missing.
	/// </summary>
	public static object GetObjectAtPath(this IDictionary<string, object> table, string[] path)
	{
		object current = table;
		foreach (string key in path)
		{
			IDictionary<string, object> level = current as IDictionary<string, object>;
			if (level == null || !level.TryGetValue(key, out current))
			{
				return null;
			}
		}
		return current;
	}

	private static void Append(StringBuilder text, object value)
	{
		if (value is IDictionary<string, object> table)
		{
			text.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> pair in table)
			{
				text.Append(first ? "" : ", ").Append(pair.Key).Append(": ");
				Append(text, pair.Value);
				first = false;
			}
			text.Append('}');
		}
		else if (value is IList list)
		{
			text.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				text.Append(i == 0 ? "" : ", ");
				Append(text, list[i]);
			}
			text.Append(']');
		}
		else
		{
			text.Append(value == null ? "null" : value.ToString());
		}
	}
}
