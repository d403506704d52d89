using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one GET request on its own object and hands the body or the error to the callbacks.
/// </summary>
public class WWWController : MonoBehaviour
{
	public static WWWController CreateInstance()
	{
		GameObject go = new GameObject("WWWController");
		DontDestroyOnLoad(go);
		return go.AddComponent<WWWController>();
	}

	public void RequestUrl(string url, Action<string> successHandler, Action<string> errorHandler)
	{
		StartCoroutine(Request(url, successHandler, errorHandler));
	}

	public void DestroyInstance()
	{
		Destroy(gameObject);
	}

	private IEnumerator Request(string url, Action<string> successHandler, Action<string> errorHandler)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			errorHandler(www.error);
		}
		else
		{
			successHandler(www.text);
		}
	}
}
