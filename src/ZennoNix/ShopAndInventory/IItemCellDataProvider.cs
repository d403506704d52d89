using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// What a shop or inventory cell shows of an item: name, parameters, details, price, locks, image.
	/// </summary>
	public interface IItemCellDataProvider
	{
		string GetName();

		ItemParameterGUI[] GetParams();

		ItemParameterGUI[] GetDetails();

		void GetCost(out int amount, out Currency currency);

		UnlockConditionVariants GetUnlockConditions();

		ZennoNix.Catalog.XMLModel.Asset GetImageAsset();

		UnityEngine.Texture2D GetImageTexture();

		bool DisplayCaviar();

		bool DisplayBroken();
	}
}
