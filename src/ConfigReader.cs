using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a key/value config from a TextAsset in Resources: one "key = value" a line, '#' starts a
/// comment line.
/// </summary>
public class ConfigReader
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ConfigReader));
	private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

	public ConfigReader(string resourcePath)
	{
		TextAsset asset = Resources.Load(resourcePath) as TextAsset;
		if (asset == null)
		{
			LOG.Error("Config not found: " + resourcePath);
			return;
		}
		foreach (string rawLine in asset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("#") || eq < 0)
			{
				continue;
			}
			m_values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	/// <summary>
	/// The value of the key, or null when the config does not have it.
	/// </summary>
	public string GetValue(string key)
	{
		string value;
		return m_values.TryGetValue(key, out value) ? value : null;
	}
}
