using UnityEngine;

/// <summary>
/// Base of the scripts on smart prefabs. Init binds and sets up the prefab's parts and runs once: when the prefab is
/// created, when its owner calls InitSmartObject, or at the latest at Start.
/// </summary>
public class SmartObjectBase : MonoBehaviour
{
	private bool m_initialized;

	protected virtual void Init()
	{
	}

	public void InitSmartObject()
	{
		if (m_initialized)
		{
			return;
		}
		m_initialized = true;
		Init();
	}

	private void Start()
	{
		InitSmartObject();
	}
}
