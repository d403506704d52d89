/*
 * Simulates a tournament opponent as a Unity component: CreateBot attaches a Bot to a new
 * GameObject and passes it the profile level, the tournament and a shared bag. While the bot is in
 * the FISHING state, each Update keeps one pending fish and a due time. Once MainTimer.Now passes
 * that time, the fish goes into the bag if it is under a level-based weight limit, and a new fish
 * is generated and scheduled. Species weights and rod length are set from the tournament's victory
 * term and the bot's level, and a due time of zero ticks makes the next schedule start from now.
 */
using System;
using System.Collections.Generic;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using UnityEngine;
using log4net;


public class Bot : MonoBehaviour {
	
	private static ILog LOG = LogManager.GetLogger(typeof(Bot));
	
	public static Bot CreateBot(ZennoNix.UserProfile.UPProfile profile, Tournament tournament, Minigame.TournamentBag bag) {
		String login = profile.Name;
		GameObject gObject = new GameObject("Bot_"+login);
		
		Bot bot = gObject.AddComponent<Bot>();
		bot.Initialize(profile, tournament, bag);
		return bot;
	}
	
	private Int32 m_level;	
	private Tournament m_tournament;
	
	/// <summary>
	/// Starts as RESTING, the enum's first value, so a new bot catches nothing until StartFishing
	/// is called.
	/// </summary>
	private BotState m_state;
	
	private Minigame.FishInstance m_fishToCatch;
    private Minigame.TournamentBag m_bag;
	
	private DateTime m_catchFishAt = MainTimer.Now;
	
	private void Initialize(UPProfile profile, Tournament tournament, Minigame.TournamentBag bag) {
        m_bag = bag;
		m_level = profile.Level;
		
		m_tournament = tournament;
	}
	
	public void DestroyBot() {
		Destroy(gameObject);
	}
	
	void Start () {
		// Zero ticks tells StartCatching to schedule the first catch from the current time instead
		// of adding to an old due time.
		m_catchFishAt = new DateTime(0);
	}
	
	void Update () {
		if (m_state==BotState.RESTING) {
			return;
		}
		
		if (m_fishToCatch == null) {
			m_fishToCatch = GenerateFishToCatch();
            this.StartCatching();
		}
		
		// A loop rather than a single check: each new due time is added to the previous one, so
		// after a long frame several catches that fell due are processed at once.
		while (FishCought()) {
			if (IsFishSmallToCatch(m_fishToCatch)) {
				StoreFishInTournamentStats(m_fishToCatch);
			}
            m_fishToCatch = GenerateFishToCatch();
            this.StartCatching();
		}
	}
	
	public void StartFishing() {
		if (m_state == BotState.RESTING) {
			// Schedule the next catch from the current time, not from a due time that passed while
			// resting.
			m_catchFishAt = new DateTime(0);
			m_fishToCatch = null;
		}
		m_state = BotState.FISHING;
	}
	
	public void StopFishing() {
		m_state = BotState.RESTING;
	}
	
	private Minigame.FishInstance GenerateFishToCatch() {
		Minigame.InventoryWrapper inventoryWrapper = new Minigame.BotInventoryWrapper(CreateWeightsForTournament(m_tournament), CreateRodLengthForTournament(m_tournament));
		Minigame.FishingLocationWrapper locationWrapper = new Minigame.FishingLocationWrapper(m_tournament.FishingLocation);
		
		Minigame.Catchable catchable = null;
		// Keeps generating until the result is a non-unique fish; crap, loot and unique fish are
		// thrown away.
		while (catchable == null || (!(catchable is Minigame.FishInstance) || (catchable as Minigame.FishInstance).IsUnique)) {
			catchable = Minigame.CatchableGenerationLogic.GenerateCatchableToCatch(locationWrapper, inventoryWrapper, null, m_level, null, false, false);
		}
		
		return (Minigame.FishInstance)catchable;
	}
	
	private Dictionary<FishSpecies, Single> CreateWeightsForTournament(Tournament tournament) {
		Dictionary<FishSpecies, Single> result = new Dictionary<ZennoNix.Catalog.FishSpecies, Single>();
		
		foreach (FishSpecies specie in tournament.FishingLocation.FishSpeciesProbabilities.Multipliers.Keys) {
			if (tournament.VictoryTerm is HighestFishSpeciesWeight) {
				HighestFishSpeciesWeight victoryTerm = (HighestFishSpeciesWeight)tournament.VictoryTerm;
				var currenSpecies = victoryTerm.FishSpecies;
				if (!currenSpecies.XmlModel.id.Equals(specie.XmlModel.id)) {
					result.Add(specie, 1f);
				} else {
					// Boosts only the tournament's target species, e.g. level 3 gives (3+10)/13 =
					// 1.0 and level 16 gives 2.0; other species keep 1.
					result.Add(specie, (m_level+10)/13f);
				}
			} else if (tournament.VictoryTerm is TotalFishSpeciesesWeight) {
				TotalFishSpeciesesWeight victoryTerm = (TotalFishSpeciesesWeight)tournament.VictoryTerm;
				var currenSpecies = victoryTerm.FishSpecies;
				if (!currenSpecies.XmlModel.id.Equals(specie.XmlModel.id)) {
					result.Add(specie, 1f);
				} else {
					result.Add(specie, (m_level+10)/13f);
				}
			} else if (tournament.VictoryTerm is SpeciesNumber) {
                bool found = false;
                foreach (Minigame.FishInstance fish in m_bag.Fishes) {
                    if (fish.SpecieOfFish.XmlModel.id.Equals(specie.XmlModel.id)) {
			            result.Add(specie, 1f);
                        found = true;
                        break;
                    }
                }
                if (found) {
                    continue;
                }
				// Species already in the bag get 1; missing ones get (level-7)/13, so 0 at level 7
				// and 1 at level 20.
				result.Add(specie, (m_level-7f)/13f);
			} else {
				// Every species gets the same multiplier, e.g. level 13 gives e^1 ≈ 2.72.
				result.Add(specie, Mathf.Exp(((m_level-3)*0.1f)));
			}
		}
		
		return result;
	}

    private Single CreateRodLengthForTournament(Tournament tournament)
    {
        if (tournament.VictoryTerm is TotalFishesWeight) {
            // Level 3 gives 4 and level 33 gives 14; other victory terms return 0, which
            // BotInventoryWrapper treats as no rod.
            return 4f + 10f*(m_level-3f)/30f;
        }
        return 0f;
    }
	
	private void StartCatching() {
		Int32 difficulty = m_tournament.XmlModel.Difficulty;
		// Bite time plus 6*(0.5+difficulty/8) seconds plus two integer draws of 0 to 11 each, e.g.
		// difficulty 4 adds 6 seconds and up to 22 more.
		Single secondsToCatchFish = Minigame.CatchingLogic.CalculateBiteTimeForFishAndLocation(m_fishToCatch, new Minigame.FishingLocationWrapper(m_tournament.FishingLocation), null)  + ((6.0f)*(0.5f+(Single)difficulty/8.0f)) + UnityEngine.Random.Range(0, 12) + UnityEngine.Random.Range(0, 12);

		if (m_catchFishAt.Ticks == 0) {
			m_catchFishAt = MainTimer.Now + TimeSpan.FromSeconds(secondsToCatchFish);
		} else {
			m_catchFishAt += TimeSpan.FromSeconds(secondsToCatchFish);
		}
	}
	
	private bool FishCought() {
		// True only once the current time is strictly after the due time.
		return (MainTimer.Now.CompareTo(m_catchFishAt) > 0);
	}
	
	private Boolean IsFishSmallToCatch(Minigame.FishInstance fish) {
		// Level 9 gives about 0.008 + 1 + 4.5 - 1 ≈ 4.51, so only fish lighter than that are
		// stored.
		Single weightToCatch = Mathf.Pow(2, (Single)(m_level-16)) + Mathf.Pow(((Single)m_level/9f), 3.0f) + (Single)m_level/2.0f-1;
		return fish.Weight < weightToCatch;
	}

	private void StoreFishInTournamentStats(Minigame.FishInstance fish) {
		LOG.Debug("Storing fish " + fish.Weight + " " + fish.SpecieOfFish.XmlModel.Name);
        m_bag.AddFish(fish);
	}
	
	private enum BotState {
		RESTING,
		FISHING,
	}
}
