using UnityEngine;
using iGUI;

/// <summary>GUI of the minigame bootstrap scene: the waiting and loading label.</summary>
public class iGUICode_minigameBootstrap : MonoBehaviour
{
	[HideInInspector]
	public iGUIRoot root1;
	[HideInInspector]
	public iGUILabel label1;

	static iGUICode_minigameBootstrap instance;

	void Awake()
	{
		instance = this;
	}

	public static iGUICode_minigameBootstrap getInstance()
	{
		return instance;
	}
}
