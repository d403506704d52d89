using UnityEngine;
using ZennoNix.Catalog;
using IxleNor;
using ZennoNix.UserProfile;
using ZennoNix.ShopAndInventory;
using log4net;
using ZennoNix.CatalogReferences;

/// <summary>
/// Behaviour with empty Unity callbacks; it has no state or logic.
/// </summary>
public class MOResource : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
