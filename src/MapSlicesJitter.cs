/*
 * Makes every direct child of this transform shake. Start records each child's local position, and
 * Update sets it every frame to that position plus a random offset inside a sphere of radius 0.01,
 * so offsets never accumulate.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters;
using log4net;
using log4net.Config;
using IxleNor;

public class MapSlicesJitter : MonoBehaviour {

    private Transform[] m_slices;
    private Vector3[] m_originalPositions;   

	void Start () {
        List<Transform> slices = new List<Transform>();
        // Children are captured once, in Start; children added later are not moved.
        for(int i = 0; i < transform.childCount; ++i)
        {
            slices.Add(transform.GetChild(i));
        }
        m_slices = slices.ToArray();
        m_originalPositions = new Vector3[m_slices.Length];
        for(int i =0; i < m_slices.Length; ++i)
        {
            m_originalPositions[i] = m_slices[i].localPosition;
        }
	}

    void Update()
    {
        for (int i = 0; i < m_slices.Length; ++i)
        {
            m_slices[i].localPosition = m_originalPositions[i] + Random.insideUnitSphere * 0.01f;
        }        
    }
}
