/*
 * Links the cross-promotion manager singleton to a GUI director. It asks the manager whether a
 * reward is queued, fetches it, and has the director show it in a popup. The reward is applied
 * only when that popup closes. SetGUIDirector must be called before ShowCrossPromotionReward.
 */
using IxleNor;
using log4net;

public class CrossPromotionLogicHelper 
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(CrossPromotionLogicHelper));

	private ZennoNix.CrossPromotionGUIDirector m_guiDirector;
	private string m_id;

	public CrossPromotionLogicHelper(string id)
	{
		m_id = id;
		LOG.Debug("CrossPromotionLogicHelper started: " + m_id);
	}

	public void SetGUIDirector(ZennoNix.CrossPromotionGUIDirector guiDirector)
	{
		IxleNor.Debug.Assert(guiDirector != null);
		
		m_guiDirector = guiDirector;
	}

	public void Reset()
	{
	}

	public bool IsCrossPromotionRewardAvailable()
	{
		return GameObjectGameSingleton<CrossPromotionManager>.GetInstance().IsCrossPromotionRewardAvailable();
	}
	
	public void ShowCrossPromotionReward()
	{
		LOG.Info("ShowCrossPromotionReward");
		IxleNor.Debug.Assert(GameObjectGameSingleton<CrossPromotionManager>.GetInstance().IsCrossPromotionRewardAvailable());
		
		// Fetching the event marks it as in progress in the manager.
		// IsCrossPromotionRewardAvailable then returns false until the dismissal callback applies
		// the reward.
		var crossPromotionRewardGivenEvent = GameObjectGameSingleton<CrossPromotionManager>.GetInstance().GetCrossPromotionRewardGivenEvent();
		m_guiDirector.ShowCrossPromotionReward(
			crossPromotionRewardGivenEvent.AppName,
			crossPromotionRewardGivenEvent.AppIconUrl, 
			crossPromotionRewardGivenEvent.ShinersReward,
			() => {
				GameObjectGameSingleton<CrossPromotionManager>.GetInstance().ApplyCrossPromotionReward();
			}
		);
		
	}
}
