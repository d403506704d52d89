// Stands in for the 2D Toolkit (tk2d) sprite library: sprites keep the state the game sets; art is blank.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sprite collection. Its art is blank, so it holds every sprite asked for: a name gets an id on first lookup.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	public int FirstValidDefinitionIndex { get { return 0; } }

	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name)) return -1;
		int id = spriteNames.IndexOf(name);
		if (id < 0)
		{
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}

public static class tk2dHelper
{
	/// <summary>The id of the named sprite in the collection, or -1 when there is none.</summary>
	public static int FindSpriteId(tk2dSpriteCollectionData collection, string name)
	{
		return collection == null ? -1 : collection.GetSpriteIdByName(name);
	}
}

/// <summary>A sprite drawn by a renderer on its object.</summary>
public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	void Awake()
	{
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
		if (Collection == null) Collection = gameObject.AddComponent<tk2dSpriteCollectionData>();
	}

	/// <summary>Applies the sprite, color and scale to the object.</summary>
	public void Build()
	{
		transform.localScale = scale;
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.material.color = color;
	}
}

/// <summary>A button on a sprite: pressing it raises ButtonPressedEvent.</summary>
public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	public event ButtonHandler ButtonPressedEvent;
	public string buttonUpSprite;
	public string buttonDownSprite;
	public string buttonPressedSprite;

	public void Press()
	{
		if (ButtonPressedEvent != null) ButtonPressedEvent(this);
	}
}
