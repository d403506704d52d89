/*
 * A component with empty Start and Update; it holds no state.
 */
using UnityEngine;

using ZennoNix.Catalog;
using ZennoNix.Resources;
using ZennoNix.UserProfile;

public class MOClient : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
