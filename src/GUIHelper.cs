using System.Collections.Generic;
using UnityEngine;
using iGUI;

public static class GUIHelper
{
	private static readonly Stack<Color> s_colors = new Stack<Color>();

	/// <summary>Draws with the color until EndWithColor; pairs nest.</summary>
	public static void BeginWithColor(Color color)
	{
		s_colors.Push(GUI.color);
		GUI.color = color;
	}

	public static void EndWithColor()
	{
		if (s_colors.Count > 0)
		{
			GUI.color = s_colors.Pop();
		}
	}

	/// <summary>
	/// Rects for count cells of the item's size set in a row (or a column) spaced by spacing, centred in the gizmo, in
	/// the coordinates of the gizmo's container.
	/// </summary>
	public static Rect[] GetPositionFromGizmo(iGUIElement gizmo, iGUIElement item, int count, float spacing, bool horizontal)
	{
		Rect area = gizmo.rect;
		Rect cell = item.rect;
		float total = (horizontal ? cell.width : cell.height) * count + spacing * (count - 1);
		float x = horizontal ? area.x + (area.width - total) / 2f : area.x + (area.width - cell.width) / 2f;
		float y = horizontal ? area.y + (area.height - cell.height) / 2f : area.y + (area.height - total) / 2f;
		Rect[] result = new Rect[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = new Rect(x, y, cell.width, cell.height);
			if (horizontal)
			{
				x += cell.width + spacing;
			}
			else
			{
				y += cell.height + spacing;
			}
		}
		return result;
	}
}
