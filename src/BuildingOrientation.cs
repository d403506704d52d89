/*
 * Holds one serializable GameObject slot for each of four corner orientations, set in the
 * inspector.
 */
using System;
using UnityEngine;

public class BuildingOrientation : MonoBehaviour {
	[Serializable]
	public class OrientationParams
	{
		public GameObject gameObject;
	}
	
    public OrientationParams topLeft;
    public OrientationParams topRight;
    public OrientationParams BottomLeft;
    public OrientationParams BottomRight;

}
