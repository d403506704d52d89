using UnityEngine;

/// <summary>
/// A bare MonoBehaviour on its own object that plain classes use to run coroutines; it lives until
/// DestroyInstance, across scene loads.
/// </summary>
public class SurrogateMonobehaviour : MonoBehaviour
{
	public static SurrogateMonobehaviour GetSurrogateMonobehaviour()
	{
		GameObject go = new GameObject("SurrogateMonobehaviour");
		DontDestroyOnLoad(go);
		return go.AddComponent<SurrogateMonobehaviour>();
	}

	public void DestroyInstance()
	{
		StopAllCoroutines();
		Destroy(gameObject);
	}
}
