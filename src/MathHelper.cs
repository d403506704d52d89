using UnityEngine;

public static class MathHelper
{
	/// <summary>
	/// The overlap of two rects, or null when they do not overlap.
	/// </summary>
	public static Rect? IntersectRects(Rect a, Rect b)
	{
		float xMin = Mathf.Max(a.x, b.x);
		float yMin = Mathf.Max(a.y, b.y);
		float xMax = Mathf.Min(a.x + a.width, b.x + b.width);
		float yMax = Mathf.Min(a.y + a.height, b.y + b.height);
		if (xMax <= xMin || yMax <= yMin)
		{
			return null;
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
