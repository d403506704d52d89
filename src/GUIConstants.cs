/*
 * Caps dialog height at 315 virtual units scaled to pixels, e.g. 472.5 at scale 1.5.
 */
using UnityEngine;


public static class GUIConstants
{
    public static float MaxDialogHeight()
    {
        return 315f * ScreenProperties.Scale();
    }
}
