/*
 * Keeps a static reference to the component set in Awake and adjusts the screen scale once in
 * Start.
 */
using UnityEngine;

using iGUI;
using log4net;

public class iGUICode_01_LohNess : MonoBehaviour
{
	[HideInInspector]
	public iGUIContainer fishingScreen;

	#region Singleton
	[HideInInspector]
	public iGUIRoot root1;
	public static iGUICode_01_LohNess instance;
	/// <summary>
	/// Each Awake overwrites the static reference, so the last instance to wake is the one
	/// returned.
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	
	public static iGUICode_01_LohNess getInstance( )
	{
		return instance;
	}
	#endregion

	

	#region Start
	public void Start()
	{
        ScreenProperties.AdjustScreenScale();
	}
	#endregion
}
