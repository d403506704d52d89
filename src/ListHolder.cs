/*
 * MonoBehaviour with an empty Start, so it does nothing at runtime beyond its presence.
 */
using UnityEngine;

public class ListHolder : MonoBehaviour {

	public void Start () {
	}

}
