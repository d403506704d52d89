/*
 * Scores one tournament participant, either a profiled bot competitor or the local player, from
 * the fish in its own bag. A null profile marks the player, whose name then comes from the user
 * profile manager. Points reads the tournament's victory term on every access and picks one
 * aggregation over the bag. The choices are highest weight, highest weight of one species, count
 * of distinct species, and total weight overall or for one species. Nothing is cached, so the
 * score follows the bag as fish are added.
 */
using System;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using System.Linq;
using UnityEngine;

namespace Minigame
{
	public class CompetitorInstance: ICompetitorDataSource
	{
		private UPProfile m_profile;

		private TournamentBag m_bag = new TournamentBag();

		private Bot m_bot;

		private Tournament m_tournament;

		/// <summary>
		/// Takes the maximum weight among fish whose species id matches the target, seeded with 0,
		/// so an empty bag or no matching fish scores 0.
		/// </summary>
		private float CalculatePointsForHigherSpeciesWeight(FishSpecies target)
		{
			var runningPoints = 0f;
			return m_bag.Fishes.Where(fish=>(fish.SpecieOfFish.XmlModel.id.Equals(target.XmlModel.id))).Aggregate(runningPoints,
				(runningPoints_, nextFish)=> Mathf.Max(runningPoints_, nextFish.Weight));
		}
		
		private float CalculatePointsForHigherWeight()
		{
			var runningPoints = 0f;
			runningPoints = m_bag.Fishes.Aggregate(runningPoints,
				(runningPoints_, nextFish)=> Mathf.Max(runningPoints_, nextFish.Weight));
			return runningPoints;
		}

		/// <summary>
		/// Counts distinct species ids, so three perch and one pike give 2.
		/// </summary>
		private float CalculatePointsForSpeciesCount()
		{
			return m_bag.Fishes.GroupBy(fish=>fish.SpecieOfFish.XmlModel.id).Count();
		}

		/// <summary>
		/// Sums the weights of matching fish only; with no match the seed 0 is returned.
		/// </summary>
		private float CalculatePointsForSpeciesWeight(FishSpecies target)
		{
			var runningPoints = 0f;
			return m_bag.Fishes.Where(fish=>(fish.SpecieOfFish.XmlModel.id.Equals(target.XmlModel.id))).Aggregate(runningPoints,
				(runningPoints_, nextFish)=> runningPoints_ + nextFish.Weight);
		}

		private float CalculatePointsForWeight()
		{
			var runningPoints = 0f;
			runningPoints = m_bag.Fishes.Aggregate(runningPoints,
				(runningPoints_, nextFish)=> runningPoints_ + nextFish.Weight);
			return runningPoints;
		}

		/// <summary>
		/// Used for the local player: the null profile is what IsPlayer and Name test.
		/// </summary>
		public CompetitorInstance(Tournament tournament)
		{
			m_profile = null;
			m_tournament = tournament;
		}

		public CompetitorInstance(UPProfile profile, Tournament tournament)
		{
			this.m_profile = profile;
			m_tournament = tournament;
		}

		public UPProfile Profile
		{
			get
			{
				return this.m_profile;
			}
		}

		public string Name
		{
			get
			{
				if (this.m_profile != null)
				{
					return this.m_profile.Name;
				}
				// The player's name is read live from the current user profile.
				return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Name;
			}
		}

		public bool IsPlayer {
			get {
				return m_profile == null;
			}
		}

		public TournamentBag Bag {
			get {
				return m_bag;
			}
		}

		public Bot Bot {
			get {
				return m_bot;
			}
			set {
				m_bot = value;
			}
		}
		
		public float Points
		{
			get {
				var result = 0f;
				if (m_tournament.VictoryTerm is HighestFishSpeciesWeight) {
					var term = (HighestFishSpeciesWeight)(m_tournament.VictoryTerm);
					var neededSpecies = term.FishSpecies;
					result = CalculatePointsForHigherSpeciesWeight(neededSpecies);
				}
				else if (m_tournament.VictoryTerm is HighestFishWeight) {
					result = CalculatePointsForHigherWeight();
				}
				else if (m_tournament.VictoryTerm is SpeciesNumber) {
					result = CalculatePointsForSpeciesCount();
				}
				else if (m_tournament.VictoryTerm is TotalFishSpeciesesWeight) {
					var term = (TotalFishSpeciesesWeight)(m_tournament.VictoryTerm);
					var neededSpecies = term.FishSpecies;
					result = CalculatePointsForSpeciesWeight(neededSpecies);
				}
				else if (m_tournament.VictoryTerm is TotalFishesWeight) {
					result = CalculatePointsForWeight();
				}
				else {
					// Unrecognised victory terms trip the assertion and score 0.
					IxleNor.Debug.Assert(false, "Unknown tournament type");
					result = 0f;
				}
				//Competitors rank above the player when they have the same amount
				var modifier = (IsPlayer)?0.0001f:0f;
				return result - modifier;
			}
		}
	}
}
