/*
 * Base for clickable buttons: Init gets the button from a derived class's BindComponents and wraps
 * its click callback twice. The first wrapper runs the optional click action and raises Clicked,
 * and the second plays the click sound.
 */
using System;
using UnityEngine;
using iGUI;
using log4net;

public class SmartButtonBase : SmartObjectBase, IClickable
{
    private static ILog LOG = LogManager.GetLogger(typeof(SmartButtonBase));

    [NonSerialized]
    iGUIButton button;

    public event SmartObjectEventHandler Clicked;

    protected virtual void BindComponents (out  iGUIButton button)
    {
        throw new InvalidOperationException("BindComponents must be overridden in a derived class.");
    }


    protected override void Init ()
    {
        // A derived class must override this overload; the base version throws.
        BindComponents(out button);

        //using wrapper to be sure, that other action will follow
        button.WrapButtonClickCallback(button_Click);
        button.WrapButtonClickCallback(button_PlayClickSound);
    }

    System.Action m_clickAction;
    /// <summary>
    /// In debug builds this logs the caller name plus every child label text, then runs the stored
    /// action before raising Clicked.
    /// </summary>
    void button_Click (iGUIElement caller)
    {
        //debug logging
        if (Debug.isDebugBuild)
        {
            string title = caller.variableName + " / " + caller.gameObject.name;
            var labels = GetComponentsInChildren<iGUILabel>();
            foreach (var l in labels)
            {
                title += " / " + l.label.text;
            }

            LOG.Debug("Button click: " + title);
        }

        if (m_clickAction != null)
        {
            m_clickAction();
        }

        if (Clicked != null) {
            Clicked(this);
        }
    }

    void button_PlayClickSound (iGUIElement caller)
    {
        GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonClick);
    }

    /// <summary>
    /// Replaces any earlier action; passing null stops an action from running on click.
    /// </summary>
    public void SetClickAction(System.Action clickAction)
    {
        m_clickAction = clickAction;
    }
}
