/*
 * Adds an icon-and-text label to an iGUI container and keeps it attached to a fixed world
 * position. Each LateUpdate projects that position through the main camera into the container's
 * coordinates and then adds an offset that drifts 100 units in negative y over 3 seconds. The
 * label fades and is removed from its parent after 3 seconds. The font is loaded once and cached
 * statically.
 */
using UnityEngine;
using IxleNor;
using iGUI;

public class FlyingText3d : MonoBehaviour
{
    private const float FLY_DISTANCE = 100;
    private const float FLY_TIME = 3f;
    private const float FADE_OUT_TIME = 1f;

    private static Font s_flyingTextFont;

    private iGUIContainer m_container;
    private iGUILabel m_label;
    private Vector3 m_startPosition;
    private Vector2 m_offset;
    private static Vector2 FLY_SPEED = -Vector2.up * FLY_DISTANCE / FLY_TIME;

    private static Font GetLabelFont()
    {
        if (s_flyingTextFont == null)
        {
            s_flyingTextFont = Resources.Load("ARIBLK_16") as Font;
        }

        return s_flyingTextFont;
    }

    public static FlyingText3d Create(iGUIContainer container, Vector3 position, Texture icon, string text)
    {
        var label = container.addElement<iGUILabel>();
        label.style.font = GetLabelFont();
        label.label.image = icon;
        label.label.text = text;
        label.CollapseWidthAndHeight();
        label.fadeTo(0, 2f, FADE_OUT_TIME);
        
        var flyingText = label.gameObject.AddComponent<FlyingText3d>();
        flyingText.m_startPosition = position;
        flyingText.m_container = container;
        flyingText.m_label = label;
        // Starting the offset at minus half the collapsed size centres the label on the projected
        // point. For example, an 80 by 20 label starts at (-40, -10).
        flyingText.m_offset = new Vector2(-label.positionAndSize.width / 2, -label.positionAndSize.height / 2);
        
        flyingText.Invoke("DestroyInternal", FLY_TIME);
        // Calling LateUpdate once here places the label before the first frame is drawn.
        flyingText.LateUpdate();

        return flyingText;
    }

    public void LateUpdate()
    {
        if (m_label.enabled)
        {
            var screenPoint = (Vector2)Camera.main.WorldToGUIPoint(m_startPosition);
            var clientPoint = m_container.PointToClient(screenPoint);
            // FLY_SPEED is about (0, -33.3) per second. In the example above, the offset's y is
            // -10 - 50 = -60 after 1.5 s.
            m_offset += Time.deltaTime * FLY_SPEED;
            clientPoint += m_offset;
            m_label.SetPositionFixed(clientPoint);
        }
    }

    private void DestroyInternal()
    {
        iGUIExtensions.RemoveFromParent(m_label);
    }
}
