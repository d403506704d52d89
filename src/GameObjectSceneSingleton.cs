using UnityEngine;

/// <summary>
/// Singleton of the current scene: GetInstance takes the scene's own object of T or makes one; it
/// dies with its scene and the next scene gets a new one.
/// </summary>
public class GameObjectSceneSingleton<T> : MonoBehaviour where T : GameObjectSceneSingleton<T>
{
	private static T s_instance;

	public static T GetInstance()
	{
		if (s_instance == null)
		{
			T found = (T)FindObjectOfType(typeof(T));
			if (found == null)
			{
				found = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			// The new instance's Awake has set it up already.
			if (s_instance == null)
			{
				s_instance = found;
				s_instance.InitSingletonInstance();
			}
		}
		return s_instance;
	}

	/// <summary>
	/// An instance placed in a scene becomes the singleton; a second one is removed.
	/// </summary>
	private void Awake()
	{
		if (s_instance == null)
		{
			s_instance = (T)this;
			s_instance.InitSingletonInstance();
		}
		else if (s_instance != this)
		{
			Destroy(this);
		}
	}

	protected virtual void InitSingletonInstance()
	{
	}
}
