using UnityEngine;

/// <summary>
/// Game-wide singleton: GetInstance makes the object once, keeps it across scene loads and calls
/// InitSingletonInstance on it.
/// </summary>
public class GameObjectGameSingleton<T> : MonoBehaviour where T : GameObjectGameSingleton<T>
{
	private static T s_instance;

	public static T GetInstance()
	{
		if (s_instance == null)
		{
			T found = (T)FindObjectOfType(typeof(T));
			if (found == null)
			{
				// ExceptionsHandlerInitializer keeps the profile manager through the bug-report path by this name.
				GameObject go = new GameObject(typeof(T) == typeof(UserProfileManager) ? "ProfileManager" : typeof(T).Name);
				DontDestroyOnLoad(go);
				found = go.AddComponent<T>();
			}
			// The new instance's Awake has set it up already.
			if (s_instance == null)
			{
				s_instance = found;
				DontDestroyOnLoad(found.gameObject);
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
			DontDestroyOnLoad(gameObject);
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
