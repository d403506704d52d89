/*
 * Wraps a reward entry and resolves its item and species links as soon as it is constructed,
 * through CatalogManager.Shared, so a Reward can only be made once the inventory and species
 * managers exist. A null entry becomes an empty one, which keeps XmlModel, InventoryItems and
 * FishSpecies non-null for GetPrizesCount and ToString.
 */
using System;

namespace ZennoNix.Catalog {
	/// <summary>What the player receives: resources from XmlModel, plus items and fish species.</summary>
	public class Reward {
		public class InventoryItemEntry {
			public InventoryItemEntry(BaseInventoryItem item, int count) {
				Item = item;
				Count = count;
			}

			public BaseInventoryItem Item { get; private set; }

			public int Count { get; private set; }

			public override string ToString() {
				return Item + "x" + Count;
			}
		}

		public Reward(XMLModel.Reward xmlModel) {
			XmlModel = xmlModel ?? new XMLModel.Reward();
			InventoryItems = Array.ConvertAll(XmlModel.InventoryItem ?? new XMLModel.RewardInventoryItem[0],
				item => new InventoryItemEntry(CatalogManager.Shared.InventoryManager.GetItem(item.id), item.Count));
			FishSpecies = Array.ConvertAll(XmlModel.FishSpeciesLink ?? new XMLModel.CatalogLink[0],
				item => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(item.id));
		}

		/// <summary>
		/// Builds a reward of coins and money only by filling a new XML entry, which then goes
		/// through the same resolution as a catalog reward.
		/// </summary>
		public Reward(int coins, int money) : this(new XMLModel.Reward { Coins = coins, Money = money }) {
		}

		public XMLModel.Reward XmlModel { get; private set; }

		public InventoryItemEntry[] InventoryItems { get; private set; }

		public FishSpecies[] FishSpecies { get; private set; }

		/// <summary>Number of separate prizes: each non-zero resource, item entry and species.</summary>
		public int GetPrizesCount() {
			int count = InventoryItems.Length + FishSpecies.Length;
			// Each positive resource counts once, whatever its size, and zero or negative values
			// add nothing. For example, 100 Coins and 5 Expirience with no other positive
			// resource, plus 2 item entries and 1 species, give 2 + 2 + 1 = 5.
			foreach (int value in new[] { XmlModel.Coins, XmlModel.Money, XmlModel.Expirience, XmlModel.Reputation, XmlModel.Energy, XmlModel.Stamina }) {
				if (value > 0) {
					count++;
				}
			}
			return count;
		}

		public override string ToString() {
			return string.Format("Reward: coins {0}, money {1}, exp {2}, reputation {3}, energy {4}, stamina {5}, items [{6}], fish [{7}]",
			                     XmlModel.Coins, XmlModel.Money, XmlModel.Expirience, XmlModel.Reputation, XmlModel.Energy, XmlModel.Stamina,
			                     string.Join(", ", Array.ConvertAll(InventoryItems, item => item.ToString())),
			                     string.Join(", ", Array.ConvertAll(FishSpecies, item => item.ToString())));
		}
	}
}
