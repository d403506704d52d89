/*
 * Checks the catalog the game loads at start and how a bad reference fails. The first test reads
 * the shipped catalog and checks that its cross-references are joined. It covers lakes to
 * locations and fish, buildings to abilities, and quests to other quests. The second writes a copy
 * of Catalog.xml with one fish link renamed, then expects loading it to throw KeyNotFoundException
 * and log an assert naming the missing id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZennoNix.Catalog;

namespace Game.Tests
{
	/// <summary>The shipped catalog as the start loads it, and a catalog with a broken reference.</summary>
	public class CatalogTests
	{
		[Fact]
		public void ShippedCatalogJoinsItsCrossReferences()
		{
			GameRun.Start();
			CatalogManager catalog = CatalogManager.Shared;

			Lake lake = catalog.PlayerSiteManager.GetLake("lake.small");
			// Same, not Equal: the lake holds the very object the locations manager returns.
			Assert.Same(catalog.FishingLocationsManager.GetFishingLocation("location.siteLake"), lake.FishingLocation);
			Assert.Contains(lake.FishSpecies, e => e.FishSpecies == catalog.FishSpeciesManager.GetFishSpecies("fish.perch"));
			Assert.NotEmpty(lake.FishCollections);

			Building motel = catalog.BuildingManager.GetBuilding("building.motel");
			Assert.Equal(2, motel.GetAbility<MaximumClientsBonus>().Value);
			Assert.NotNull(catalog.BuildingManager.GetBuilding("building.baitShop").GetAbility<BaitGeneration>());

			Quest tutorial = catalog.QuestsCatalogManager.GetQuest("quest.qFishingCatchingTutorial");
			Assert.Equal(2, tutorial.Conditions.Length);
			Assert.Equal(100, tutorial.Reward.XmlModel.Coins);
			Quest perch = catalog.QuestsCatalogManager.GetQuest("quest.qCatchPerch");
			Assert.Same(catalog.QuestsCatalogManager.GetQuest("quest.qBuyTea"),
				((CompletedQuestQT)perch.Triggers.Single()).Quests.Single());
		}

		[Fact]
		public void BrokenReferenceTripsTheAssert()
		{
			GameRun.Start();
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "_Catalog");
			// The renamed id matches no species; the copy sits beside Catalog.xml and is loaded by
			// its path under Resources without the extension.
			string broken = File.ReadAllText(Path.Combine(folder, "Catalog.xml"))
				.Replace("<FishSpeciesLink id=\"fish.perch\" />", "<FishSpeciesLink id=\"fish.nowhere\" />");
			File.WriteAllText(Path.Combine(folder, "BrokenCatalog.xml"), broken);
			List<string> logged = new List<string>();
			// Registered before loading, so assert messages logged while links are joined are
			// caught.
			Application.RegisterLogCallback((message, stack, type) => { if (type == LogType.Assert) logged.Add(message); });
			try
			{
				Assert.Throws<KeyNotFoundException>(() => CatalogManager.Initialize("_Catalog/BrokenCatalog"));
			}
			finally
			{
				// Runs even when the throw check fails, so the broken copy does not stay behind.
				File.Delete(Path.Combine(folder, "BrokenCatalog.xml"));
			}
			Assert.Contains(logged, m => m.Contains("fish.nowhere"));
		}
	}
}
