/*
 * Wraps an iGUI button, added to a container, as a clickable icon. The constructor sizes the
 * button from the texture, Clicked relays the button's clicks, and the write-only properties move,
 * enable or remove it.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>A clickable icon over a point of the site; its position is the point's screen position.</summary>
public class GuiImage3d
{
	private iGUIButton m_button;

	public GuiImage3d(iGUIContainer container, Vector3 position, Texture texture)
	{
		// Without a texture, the button falls back to 32 by 32.
		m_button = container.addElement<iGUIButton>(new Rect(0, 0, texture != null ? texture.width : 32, texture != null ? texture.height : 32));
		m_button.name = texture != null ? texture.name : "icon3d";
		m_button.label.image = texture;
		m_button.clickCallback += caller => {
			if (Clicked != null)
			{
				Clicked(this);
			}
		};
		Position = position;
	}

	public event Action<GuiImage3d> Clicked;

	public Vector3 Position
	{
		set { m_button.setPosition(new Vector2(value.x, value.y)); }
	}

	public bool Visible
	{
		set { m_button.setEnabled(value); }
	}

	public void Destroy()
	{
		iGUIExtensions.RemoveFromParent(m_button);
	}
}
