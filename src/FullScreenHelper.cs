/*
 * Lazily creates a single FullScreenHelper component on a GameObject kept across scene loads and
 * returns it on every GetInstance call; IsFullScreen always reports true.
 */
using UnityEngine;

public class FullScreenHelper : MonoBehaviour {
	private static GameObject go;
	private static FullScreenHelper _instance;
	
	public static FullScreenHelper GetInstance() {
		if (_instance == null)
		{
			go = new GameObject("FullScreenHelper");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<FullScreenHelper>();
		}
		return _instance;
	}
	
	public bool IsFullScreen {
		get {
            return true;
		}
	}
	
	public void ToggleFullScreen() {
		
	}
	
	public void SetFullScreenOn() {
		
	}
	public void SetFullScreenOff() {
		
	}
	
}
