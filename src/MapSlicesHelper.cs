/*
 * Holds inspector settings for map slices: a sprite collection, a prototype object and a slice
 * size that defaults to 200.
 */
using UnityEngine;
using log4net;
using IxleNor;

public class MapSlicesHelper : MonoBehaviour
{
    public tk2dSpriteCollectionData slicesCollectionData;
    public GameObject slicePrototype;

    public float sliceSize = 200f;

    private static ILog LOG = LogManager.GetLogger(typeof(MapSlicesHelper));
}
