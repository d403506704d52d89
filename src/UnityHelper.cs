using System;
using UnityEngine;

public static class UnityHelper
{
	/// <summary>
	/// Every resource of type T in a Resources folder.
	/// </summary>
	public static T[] LoadAllResources<T>(string path) where T : UnityEngine.Object
	{
		return Array.ConvertAll(Resources.LoadAll(path, typeof(T)), o => (T)o);
	}

	public static string GetTextWithoutBOM(TextAsset textAsset)
	{
		return textAsset.text.TrimStart('\uFEFF');
	}

	/// <summary>
	/// Every live object of type T in the loaded scenes.
	/// </summary>
	public static T[] FindObjects<T>() where T : UnityEngine.Object
	{
		return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
	}
}
