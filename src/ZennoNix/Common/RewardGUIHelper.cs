/*
 * Creates one prize element inside the reward container for each positive currency-like amount,
 * each inventory item and each fish species of a reward, in that order, then sums their widths. If
 * the sum exceeds the container's width, the backdrop panel and the container are both widened by
 * the excess.
 */
namespace ZennoNix.Common
{
	using System.Collections.Generic;
	using iGUI;
	using ZennoNix.Catalog;

	/// <summary>
	/// Владеет методом для отображения <see cref="Reward"/>.
	/// </summary>
	public abstract class RewardGUIHelper
	{
		protected RewardGUIHelper()
		{
		}

		/// <summary>
		/// Отображает <see cref="Reward"/>.
		/// Расширяет размер <see cref="iGUIPanel"/>,
		/// если все <see cref="Reward"/> не помещаются
		/// в ширину контейнера <see cref="iGUIContainer"/>.
		/// </summary>
		/// <param name='reward'>
		/// Награда.
		/// </param>
		/// <param name='screen'>
		/// Экран задний, фон, растягивается в случае переполнения <see cref="iGUIContainer"/>.
		/// </param>
		/// <param name='rewardContainer'>
		/// Контейнер с наградой.
		/// </param>
		public static void SetReward(Reward reward, iGUIPanel screen, iGUIContainer rewardContainer)
		{
			List<object> list = new List<object>();
			// Captured before any prize is added, so the overflow test compares against the
			// container's starting width.
			var width = rewardContainer.rect.width;

			// Zero or negative amounts produce no element; each positive one gets its own prize
			// prefab.
			if (reward.XmlModel.Coins > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> coinsContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				coinsContainer.Script.SetCoins(reward.XmlModel.Coins);
				list.Add(coinsContainer);
			}

			if (reward.XmlModel.Money > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> moneyContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				moneyContainer.Script.SetMoney(reward.XmlModel.Money);
				list.Add(moneyContainer);
			}

			if (reward.XmlModel.Expirience > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> expContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				expContainer.Script.SetExpirience(reward.XmlModel.Expirience);
				list.Add(expContainer);
			}

			if (reward.XmlModel.Reputation > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> reputationContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				reputationContainer.Script.SetReputation(reward.XmlModel.Reputation);
				list.Add(reputationContainer);
			}

			if (reward.XmlModel.Energy > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> energyContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				energyContainer.Script.SetEnergy(reward.XmlModel.Energy);
				list.Add(energyContainer);
			}

			if (reward.XmlModel.Stamina > 0)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> staminaContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				staminaContainer.Script.SetStamina(reward.XmlModel.Stamina);
				list.Add(staminaContainer);
			}

			// Inventory items and fish species add one element per entry, whatever the item count.
			foreach (var invertoryItem in reward.InventoryItems)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> inventoryContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				inventoryContainer.Script.SetInventory(invertoryItem.Count, invertoryItem.Item.Image);
				list.Add(inventoryContainer);
			}

			foreach (var fishSpecies in reward.FishSpecies)
			{
				SmartPrefab<iGUISmartPrefab_PrizeBigObject> fishSpeciesContainer = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(rewardContainer);
				fishSpeciesContainer.Script.SetFishSpecies(fishSpecies.XmlModel.Image);
				list.Add(fishSpeciesContainer);
			}

			var rewardContainerWidth = 0f;
			// Widths come from each created element's rect, so the total depends on the prefab's
			// own size.
			list.ForEach(delegate(object obj)
			{
				rewardContainerWidth += ((SmartPrefab<iGUISmartPrefab_PrizeBigObject>)obj).GuiElement.rect.width;
			});

			// Example: a container 300 wide with three prizes of 120 gives a total of 360 and an
			// excess of 60, so a 500-wide screen becomes 560 and the container 360.
			var overloadedWidth = rewardContainerWidth - width;

			// When the prizes fit, with a total at most the width, nothing is resized.
			if (overloadedWidth > 0)
			{
				var newWidth = screen.rect.width + overloadedWidth;
				screen.setWidth(newWidth);
				rewardContainer.setWidth(rewardContainerWidth);
			}
		}
	}
}
