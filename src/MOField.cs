/*
 * Exposes the catalog's player site field map and the field slots beneath this object.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

using ZennoNix.Catalog;
using ZennoNix.Resources;
using ZennoNix.UserProfile;

public class MOField : MonoBehaviour
{
    public FieldMap FieldMapData
    {
        get
        {
            return ZennoNix.Catalog.CatalogManager.Shared.PlayerSiteManager.FieldMap;
        }
    }
    
    private MOFieldBuildingSlot[] m_slots;

    public MOFieldBuildingSlot[] Slots
    {
        get
        {
            if (m_slots == null)
            {
                m_slots = GetComponentsInChildren<MOFieldBuildingSlot>();
                // Found once and sorted by game object name for a stable order; the array is
                // cached, so children added later are not picked up.
                Array.Sort(m_slots, (slot1, slot2) => slot1.name.CompareTo(slot2.name));
            }
            
            return m_slots;
        }
    }
    
    void Start()
    {
        
    }

    void Update()
    {
    }
}
