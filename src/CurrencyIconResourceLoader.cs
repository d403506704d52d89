using UnityEngine;
using iGUI;

/// <summary>Loads the icon of a currency, in one of the sizes kept in the resources ("CurrencyIcons/coins_medium").</summary>
public static class CurrencyIconResourceLoader
{
	public static Texture2D GetTextureForCurrency(Currency currency, CurrencyResourceSize size)
	{
		string path = string.Format("CurrencyIcons/{0}_{1}", currency.ToString().ToLowerInvariant(), size.ToString().ToLowerInvariant());
		Texture2D texture = Resources.Load<Texture2D>(path);
		if (texture == null)
		{
			// No art in the resources: a blank icon of the size's side keeps the layout.
			int side = size == CurrencyResourceSize.Small ? 16 : size == CurrencyResourceSize.Medium ? 32 : 64;
			texture = new Texture2D(side, side);
			texture.name = path;
		}
		return texture;
	}
}
