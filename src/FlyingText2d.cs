/*
 * Adds a label with an icon and text to an iGUI container, moves it from the given position to one
 * 100 units lower in y over 3 seconds while it fades, and removes it from its parent once those 3
 * seconds end. The font is loaded from Resources once and kept in a static field shared by every
 * instance.
 */
using UnityEngine;
using IxleNor;
using iGUI;

public class FlyingText2d : MonoBehaviour
{
    private const float FLY_DISTANCE = 100;
    private const float FLY_TIME = 3f;
    private const float FADE_OUT_TIME = 1f;

    private static Font s_flyingTextFont;

    private iGUILabel m_label;

    private static Font GetLabelFont()
    {
        if (s_flyingTextFont == null)
        {
            s_flyingTextFont = Resources.Load("ARIBLK_16") as Font;
        }

        return s_flyingTextFont;
    }

    public static FlyingText2d Create(iGUIContainer container, Vector2 position, Texture icon, string text)
    {
        var label = container.addElement<iGUILabel>();
        label.style.font = GetLabelFont();
        label.label.image = icon;
        label.label.text = text;
        label.setPosition(position);
        label.positionTo(position - Vector2.up * FLY_DISTANCE, FLY_TIME);
        label.fadeTo(0, 2f, FADE_OUT_TIME);

        var flyingText = label.gameObject.AddComponent<FlyingText2d>();
        flyingText.m_label = label;

        // Invoke finds DestroyInternal by its name, so renaming that method would leave the label
        // on screen.
        flyingText.Invoke("DestroyInternal", FLY_TIME);

        return flyingText;
    }

    private void DestroyInternal()
    {
        iGUIExtensions.RemoveFromParent(m_label);
    }
}
