/*
 * Builds tournament objects from catalog entries and resolves their links to other catalog objects
 * in a second pass. TournamentsManager creates every tournament first; SetCrossReferences then has
 * each one look up its fishing location, its fish species and its unlock-condition targets through
 * CatalogManager.Shared. The managers it reads from must therefore exist before that pass runs.
 * The XML victory term is turned into one of five plain term classes, chosen by its runtime type.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A fishing competition at a location, won by its VictoryTerm.</summary>
	public class Tournament {
		public Tournament(XMLModel.TournamentsCatalogTournament xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.TournamentsCatalogTournament XmlModel { get; private set; }

		/// <summary>
		/// Stays null until SetCrossReferences has run.
		/// </summary>
		public FishingLocation FishingLocation { get; private set; }

		/// <summary>One of HighestFishWeight, HighestFishSpeciesWeight, SpeciesNumber, TotalFishesWeight, TotalFishSpeciesesWeight.</summary>
		public object VictoryTerm { get; private set; }

		public UnlockConditionVariants UnlockConditions { get; private set; }

		/// <summary>The prize of each zero-based place; places past its end win nothing.</summary>
		public Reward[] Prizes { get; private set; }

		/// <summary>
		/// Needs the fishing-location and fish-species managers on CatalogManager.Shared. It also
		/// needs the inventory, quest and sponsor managers, because UnlockConditionVariants
		/// resolves its links through them.
		/// </summary>
		public void SetCrossReferences() {
			// A tournament with no FishingLocationLink element throws NullReferenceException here.
			FishingLocation = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation(XmlModel.FishingLocationLink.id);
			// A missing Prizes element gives an empty array, so no place wins anything.
			Prizes = System.Array.ConvertAll(XmlModel.Prizes ?? new XMLModel.Reward[0], prize => new Reward(prize));
			// A missing UnlockConditions element gives zero variants.
			UnlockConditions = new UnlockConditionVariants(XmlModel.UnlockConditions == null ? null : XmlModel.UnlockConditions.UnlockCondition);
			object term = XmlModel.VictoryTerm == null ? null : XmlModel.VictoryTerm.Item;
			if (term is XMLModel.VictoryTermHighestFishSpeciesWeight) {
				VictoryTerm = new HighestFishSpeciesWeight(GetFishSpecies(((XMLModel.VictoryTermHighestFishSpeciesWeight)term).FishSpeciesLink));
			} else if (term is XMLModel.VictoryTermTotalFishSpeciesesWeight) {
				VictoryTerm = new TotalFishSpeciesesWeight(GetFishSpecies(((XMLModel.VictoryTermTotalFishSpeciesesWeight)term).FishSpeciesLink));
			} else if (term is XMLModel.VictoryTermHighestFishWeight) {
				VictoryTerm = new HighestFishWeight();
			} else if (term is XMLModel.VictoryTermSpeciesNumber) {
				VictoryTerm = new SpeciesNumber();
			} else if (term is XMLModel.VictoryTermTotalFishesWeight) {
				VictoryTerm = new TotalFishesWeight();
			} else {
				// An absent or unrecognised term leaves VictoryTerm null.
				IxleNor.Debug.Assert(false, "Tournament without a victory term: " + XmlModel.id);
			}
		}

		/// <summary>
		/// A term with no FishSpeciesLink element throws NullReferenceException when its id is
		/// read.
		/// </summary>
		private static FishSpecies GetFishSpecies(XMLModel.CatalogLink link) {
			return CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(link.id);
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	/// <summary>Wins: the heaviest single fish.</summary>
	public class HighestFishWeight {
	}

	/// <summary>Wins: the heaviest fish of one species.</summary>
	public class HighestFishSpeciesWeight {
		public HighestFishSpeciesWeight(FishSpecies fishSpecies) { FishSpecies = fishSpecies; }
		public FishSpecies FishSpecies { get; private set; }
	}

	/// <summary>Wins: the most different species.</summary>
	public class SpeciesNumber {
	}

	/// <summary>Wins: the greatest total weight.</summary>
	public class TotalFishesWeight {
	}

	/// <summary>Wins: the greatest total weight of one species.</summary>
	public class TotalFishSpeciesesWeight {
		public TotalFishSpeciesesWeight(FishSpecies fishSpecies) { FishSpecies = fishSpecies; }
		public FishSpecies FishSpecies { get; private set; }
	}

	public class TournamentsManager {
		private readonly List<Tournament> m_tournaments;
		private readonly Dictionary<string, Tournament> m_tournamentsMap;

		public TournamentsManager(XMLModel.Catalog catalog) {
			// Keeps the order of the catalog section; an absent section gives an empty list.
			m_tournaments = (catalog.TournamentsCatalog ?? new XMLModel.TournamentsCatalogTournament[0]).Select(item => new Tournament(item)).ToList();
			// A duplicate tournament id throws here.
			m_tournamentsMap = m_tournaments.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			// Run once, after every catalog manager exists, so that the lookups inside each
			// tournament succeed.
			m_tournaments.ForEach(item => item.SetCrossReferences());
		}

		public Tournament GetTournament(string id) {
			IxleNor.Debug.Assert(m_tournamentsMap.ContainsKey(id), "Collection of [Tournament] must contain requested object with ID: '" + id + "'");
			return m_tournamentsMap[id];
		}

		public Tournament[] GetAllTournaments() {
			return m_tournaments.ToArray();
		}
	}
}
