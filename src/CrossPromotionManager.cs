/*
 * Queues cross-promotion reward events from the user session and hands them out one at a time.
 * Init runs on each login: it clears the queue and subscribes again to the session's handler.
 * Incoming batches are appended, skipping IDs that are already queued or in progress.
 * GetCrossPromotionRewardGivenEvent peeks at the head and marks it as processing, which blocks
 * availability. ApplyCrossPromotionReward then grants or closes that event and removes it from the
 * queue.
 */
using System;
using System.Collections.Generic;
using IxleNor;
using ZennoNix;
using ZennoNix.UserProfile;
using log4net;

public class CrossPromotionManager : GameObjectGameSingleton<CrossPromotionManager>
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(CrossPromotionManager));
		
	private Queue<UPCrossPromotionRewardGivenEvent> m_rewardGivenEvents = null;
	/// <summary>
	/// The head event that has been handed out but not yet applied. While it is non-null, IsIdle is
	/// false and no other reward is offered.
	/// </summary>
	private UPCrossPromotionRewardGivenEvent m_processingRewardGivenEvent = null;
	
	protected override void InitSingletonInstance()
	{
		GameEventsManager.SharedInstance.UserLogin += Init;
	}
	
	public bool IsCrossPromotionRewardAvailable()
	{
		return m_rewardGivenEvents != null && m_rewardGivenEvents.Count > 0 && IsIdle();
	}
	
	public UPCrossPromotionRewardGivenEvent GetCrossPromotionRewardGivenEvent()
	{
		IxleNor.Debug.Assert(IsCrossPromotionRewardAvailable());
		// Peek rather than Dequeue: the event stays queued, so a repeated delivery of its ID is
		// still filtered out until it is applied.
		m_processingRewardGivenEvent = m_rewardGivenEvents.Peek();
		return m_processingRewardGivenEvent;
	}
	
	public void ApplyCrossPromotionReward()
	{
		LOG.Info("ApplyCrossPromotionReward");
		IxleNor.Debug.Assert(m_processingRewardGivenEvent != null);

		// A positive shiners amount is passed as the second Reward argument, with 0 as the first,
		// and received under the event ID. Otherwise the event is only closed by ID.
		if (m_processingRewardGivenEvent.ShinersReward > 0)
		{
			var reward = new ZennoNix.Catalog.Reward(0, m_processingRewardGivenEvent.ShinersReward);
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.ReceiveReward(reward, m_processingRewardGivenEvent.ID);
		}
		else
		{
			GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(m_processingRewardGivenEvent.ID);
		}

		// The head is removed only after the reward is handled, keeping the queue and the
		// processing marker in step.
		m_rewardGivenEvents.Dequeue();
		m_processingRewardGivenEvent = null;
	}

	private void Init()
	{
		LOG.Debug("CrossPromotionManager Init");
		Reset();
		GameObjectGameSingleton<UserSessionManager>.GetInstance().CrossPromotionRewardGivenEventsHandler += CrossPromotionRewardGivenEventsHandler;
	}
	
	private void Reset()
	{
		LOG.Debug("CrossPromotionManager Reset");
		GameObjectGameSingleton<UserSessionManager>.GetInstance().CrossPromotionRewardGivenEventsHandler -= CrossPromotionRewardGivenEventsHandler;
		m_rewardGivenEvents = new Queue<UPCrossPromotionRewardGivenEvent>();
		m_processingRewardGivenEvent = null;
	}

	private bool IsIdle()
	{
		return m_processingRewardGivenEvent == null;
	}

	private void CrossPromotionRewardGivenEventsHandler(UPCrossPromotionRewardGivenEvent[] events)
	{
		LOG.InfoFormat("CrossPromotionRewardGivenEventsHandler: {0}", events.Length);
		foreach (var evnt in events)
		{
			if (Array.Exists(m_rewardGivenEvents.ToArray(), obj => obj.ID.Equals(evnt.ID)))
			{
				continue;
			}
			
			if (m_processingRewardGivenEvent != null)
			{
				if (m_processingRewardGivenEvent.ID.Equals(evnt.ID))
				{
					continue;
				}
			}

			LOG.Info("Received UPCrossPromotionRewardGivenEvent: " + evnt);
			m_rewardGivenEvents.Enqueue(evnt);
		}
	}
}
