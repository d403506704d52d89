using UnityEngine;
using iGUI;

/// <summary>GUI of the management bootstrap scene: the loading label.</summary>
public class iGUICode_managementBootstrap : MonoBehaviour
{
	[HideInInspector]
	public iGUIRoot root1;
	[HideInInspector]
	public iGUILabel label2;

	static iGUICode_managementBootstrap instance;

	void Awake()
	{
		instance = this;
	}

	public static iGUICode_managementBootstrap getInstance()
	{
		return instance;
	}
}
