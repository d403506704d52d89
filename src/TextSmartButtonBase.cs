/*
 * Button base that shows a single text label, trimmed with an ellipsis to fit the button width.
 * Init binds the button and label through the two-out BindComponents override and then runs
 * SmartButtonBase.Init, which gets the same button through the sealed one-out overload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZennoNix;
using iGUI;
using IxleNor.Common;

public class TextSmartButtonBase : SmartButtonBase, IDisplaysLabel
{
    [NonSerialized]
    iGUIButton button;

    [NonSerialized]
    iGUILabel textLabel;

    protected virtual void BindComponents (out  iGUIButton button, out  iGUILabel textLabel)
    {
        throw new InvalidOperationException("BindComponents must be overridden in a derived class.");
    }

    /// <summary>
    /// Returns the button stored by the two-out binding in Init; it is sealed so derived classes
    /// bind through that overload.
    /// </summary>
    protected sealed override void BindComponents (out  iGUIButton button)
    {
        button = this.button;
    }


    protected override void Init ()
    {
        BindComponents(out button, out textLabel);
        base.Init();
    }

    #region IDisplaysLabel implementation

    public void SetLabel (string text)
    {
        const float horPadding = 20f;

        // The room for text is the button width minus 20; for a 120-wide button, text is measured
        // against 100.
        float maxLabelLength = button.rect.width - horPadding;

        bool isFirstReduce = true;
        string adjustedText = text;
        // Each pass measures the whole string with the label's style, so the text shrinks one
        // character at a time until it fits.
        while (textLabel.style.CalcSize(new GUIContent(adjustedText)).x > maxLabelLength)
        {
            if (isFirstReduce)
            {
                // The first cut drops the last character and appends "...", so "Settings" becomes
                // "Setting...".
                adjustedText = adjustedText.Remove(adjustedText.Length - 1, 1);
                adjustedText += "...";
                isFirstReduce = false;
            }
            else
            {
                // Once only "..." remains and it still does not fit, shortening stops there.
                if (adjustedText.Length < 4)
                    break;
                // Index Length-4 is the last character before "...", so "Setting..." becomes
                // "Settin...", keeping the ellipsis at the end.
                adjustedText = adjustedText.Remove(adjustedText.Length - 4, 1);
            }
        }

        textLabel.label.text = adjustedText;
    }
    #endregion
}
