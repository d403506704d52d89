/*
 * A field slot whose catalog slot is looked up by its index in the parent MOField's field map.
 */
using log4net;
using ZennoNix.Catalog;
using UnityEngine;


public class MOFieldBuildingSlot : MOBuildingSlot
{
    private static ILog LOG = LogManager.GetLogger(typeof(MOFieldBuildingSlot));
    private MOField m_field;
    private bool m_fieldErrorDisplayed;

    public MOField Field
    {
        get
        {
            if (m_field == null)
            {
                if (transform.parent != null)
                {
                    m_field = transform.parent.gameObject.GetComponent<MOField>();
                }
                // The error is logged at most once per slot, but the parent lookup is retried on
                // every access while it fails.
                if (m_field == null && !m_fieldErrorDisplayed)
                {
                    LOG.Error("MOFieldBuildingSlot object should be placed under MOField object: " + gameObject.name);
                    m_fieldErrorDisplayed = true;
                }
            }

            return m_field;
        }
    }
    
    public override BuildingSlot GetSlotInfo()
    {
        // Indices run from 1 to the number of slots. Example: with 12 slots, index 12 is looked
        // up, while 0 or 13 gives null.
        if (index > INVALID_INDEX && index <= Field.FieldMapData.GetAllBuildingSlots().Length)
        {
            return Field.FieldMapData.GetBuildingSlot(index);
        }
        return null;
    }
}
