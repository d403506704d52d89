using System;
using UnityEngine;
using log4net;

namespace Minigame
{
	/// <summary>
	/// One cast: the wait for a bite, then the fight. The fish pulls with its strength, stronger in its
	/// aggressive phases and weaker as it tires; reeling in shortens the line, releasing lets it run.
	/// Tension above the weaker of reel and rod for too long breaks that part; all line taken means the
	/// fish is too big; a slack line for too long loses the fish; no line left lands it.
	/// </summary>
	public class CatchingLogic
	{
		private static readonly ILog LOG = LogManager.GetLogger(typeof(CatchingLogic));

		public enum FishingState { WaitingForBite, PlayingWithFish, Done }

		public enum FishingResult { NotDecided, FishCought, FishLost, FishRelesed, FishTooBig, LineIsBroken, RodIsBroken }

		public const float ReelMetersPerTurn = 2f;
		public const float MaxLineLength = 60f;
		public const float BaseLineLength = 10f;
		public const float OverloadSecondsToBreak = 1f;
		public const float SlackSecondsToLose = 6f;
		public const float InstantBreakFactor = 1.5f;

		private Catchable m_toCatch;
		private InventoryWrapper m_inventory;
		private float m_biteIn;
		private float m_fatigue = 1f;
		private float m_phaseLeft;
		private float m_pendingTurns;
		private float m_reelingFor;
		private float m_overloadFor;
		private float m_slackFor;

		public CatchingLogic(Catchable toCatch, InventoryWrapper inventory, FishingLocationWrapper location)
		{
			m_toCatch = toCatch;
			m_inventory = inventory;
			GameState = FishingState.WaitingForBite;
			GameResult = FishingResult.NotDecided;
			m_biteIn = toCatch == null ? float.MaxValue : CalculateBiteTimeForFishAndLocation(toCatch, location, inventory);
			// The cast puts out a base length plus the rod's length.
			LineLength = BaseLineLength + (inventory != null && inventory.Rod != null ? inventory.Rod.Length : 0f);
		}

		/// <summary>
		/// Seconds until a bite: 3 s for the most aggressive catch up to 9 s for a passive one, longer in
		/// cold (x1.5), hot (x1.2) or well-fed (x1.3) places, shorter with a fish finder (x0.8), plus up
		/// to 2 s of chance.
		/// </summary>
		public static float CalculateBiteTimeForFishAndLocation(Catchable catchable, FishingLocationWrapper location, InventoryWrapper inventory)
		{
			float seconds = 3f + 6f * (1f - Mathf.Clamp01(catchable.Aggressiveness));
			if (location != null) {
				if (location.IsCold) seconds *= 1.5f;
				if (location.IsHot) seconds *= 1.2f;
				if (location.IsWellFedFish) seconds *= 1.3f;
			}
			if (inventory != null && inventory.FishFinder != null) {
				seconds *= 0.8f;
			}
			return seconds + UnityEngine.Random.Range(0f, 2f);
		}

		public FishingState GameState { get; private set; }

		public FishingResult GameResult { get; private set; }

		public float LineLength { get; private set; }

		public float LineTension { get; private set; }

		public bool IsFishAgressive { get; private set; }

		public bool IsLineReleased { get; set; }

		/// <summary>The knob's angle in degrees, 0 to 360, turned with the reel.</summary>
		public float ReelOffDegree { get; set; }

		/// <summary>The fish's pull now: its full strength in an aggressive phase, half otherwise, times its remaining stamina.</summary>
		public float FishStrength {
			get {
				if (m_toCatch == null || GameState != FishingState.PlayingWithFish) {
					return 0f;
				}
				return m_toCatch.Strenght * m_fatigue * (IsFishAgressive ? 1f : 0.5f);
			}
		}

		private float MaxSafeTension {
			get {
				if (m_inventory == null || m_inventory.Rod == null || m_inventory.ReelAndLine == null) {
					return 1f;
				}
				return Mathf.Min(m_inventory.ReelAndLine.Strenght, m_inventory.Rod.Power);
			}
		}

		public void RealTurned(float angle)
		{
			ReelOffDegree = ((ReelOffDegree + angle) % 360f + 360f) % 360f;
			if (GameState == FishingState.PlayingWithFish && !IsLineReleased && angle > 0) {
				m_pendingTurns += angle / 360f;
			}
		}

		public void FishReleasedByPlayer()
		{
			Finish(FishingResult.FishRelesed);
		}

		public void Update(float deltaTime)
		{
			if (GameState == FishingState.WaitingForBite) {
				m_biteIn -= deltaTime;
				if (m_biteIn <= 0f) {
					GameState = FishingState.PlayingWithFish;
					m_phaseLeft = 0f;
					LOG.Debug("Bite, line " + LineLength);
				}
				return;
			}
			if (GameState != FishingState.PlayingWithFish) {
				return;
			}
			UpdatePhase(deltaTime);

			float strength = FishStrength;
			m_reelingFor = m_pendingTurns > 0f ? 0.3f : Mathf.Max(0f, m_reelingFor - deltaTime);
			if (IsLineReleased) {
				// The line runs out freely; the fish takes it the faster the harder it pulls.
				LineLength += (0.5f + 2f * strength / Mathf.Max(m_toCatch.Strenght, 0.001f)) * deltaTime;
				LineTension = 0.1f * strength;
				m_slackFor += deltaTime;
			} else {
				LineLength -= m_pendingTurns * ReelMetersPerTurn;
				// Reeling against the fish puts its whole pull on the line; holding, the rod takes some.
				LineTension = strength * (m_reelingFor > 0f ? 1f : 0.6f);
				if (IsFishAgressive && m_reelingFor <= 0f) {
					LineLength += 0.3f * deltaTime;
				}
				m_slackFor = 0f;
			}
			m_pendingTurns = 0f;
			// The fish tires while the line holds it.
			m_fatigue = Mathf.Max(0.3f, m_fatigue - deltaTime * 0.05f * (IsLineReleased ? 0.2f : 1f));

			float safe = MaxSafeTension;
			m_overloadFor = LineTension > safe ? m_overloadFor + deltaTime : 0f;
			if (LineTension > safe * InstantBreakFactor || m_overloadFor >= OverloadSecondsToBreak) {
				bool reelWeaker = m_inventory == null || m_inventory.Rod == null || m_inventory.ReelAndLine == null
					|| m_inventory.ReelAndLine.Strenght <= m_inventory.Rod.Power;
				Finish(reelWeaker ? FishingResult.LineIsBroken : FishingResult.RodIsBroken);
			} else if (LineLength <= 0f) {
				LineLength = 0f;
				Finish(FishingResult.FishCought);
			} else if (LineLength >= MaxLineLength) {
				LineLength = MaxLineLength;
				Finish(FishingResult.FishTooBig);
			} else if (m_slackFor >= SlackSecondsToLose) {
				Finish(FishingResult.FishLost);
			}
		}

		/// <summary>Phases of 1.5 to 3 s; each is aggressive with the catch's aggressiveness as chance.</summary>
		private void UpdatePhase(float deltaTime)
		{
			m_phaseLeft -= deltaTime;
			if (m_phaseLeft <= 0f) {
				m_phaseLeft = UnityEngine.Random.Range(1.5f, 3f);
				IsFishAgressive = UnityEngine.Random.value < Mathf.Clamp01(m_toCatch.Aggressiveness);
			}
		}

		private void Finish(FishingResult result)
		{
			if (GameState == FishingState.Done) {
				return;
			}
			GameResult = result;
			GameState = FishingState.Done;
			IsFishAgressive = false;
			LineTension = 0f;
			LOG.Info("Fishing result: " + result);
		}
	}
}
