/*
 * Raises Clicked when the left mouse button is pressed and released over this object's collider
 * with no nearer collider in the way. Without a collider at Start the component stays inactive and
 * does nothing.
 */
using UnityEngine;
using System;

public class ColliderButton : MonoBehaviour
{
	public event Action<ColliderButton> Clicked;
	
	private bool m_buttonDown;
	private bool m_active = false;
	
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ColliderButton));

	void Start()
	{
		if (collider == null)
		{
			m_active = false;
			LOG.Warn("Building button requires collider component");
		}
		else
		{
			m_active= true;
		}		
	}
	
	void Update()
	{
		if(!m_active)
		{
			return;
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			if(IsHit())
			{
				m_buttonDown = true;
			}
		}
		
		if (Input.GetMouseButtonUp(0) && m_buttonDown) 
		{
			if(IsHit())
			{
				OnClick();
			}
			// Any release ends the press, so a release off the object cancels the click.
			m_buttonDown = false;
		}
	}
	
	bool IsHit ()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;

		if(collider.Raycast(ray, out hit, 100000000f))
		{
			//no one closer objects with collider
			if(!Physics.Raycast(ray, hit.distance - 0.01f))
			{
				return true;	
			}
		}
		return false;
	}
	
	void OnClick()
	{
		if(Clicked != null)
		{
			Clicked(this);
		}
	}
}
