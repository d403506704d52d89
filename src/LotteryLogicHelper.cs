/*
 * Runs the daily lottery reward. It schedules the next "lottery ready" notification, picks a
 * random prize for the player's consecutive-visit count, grants it to the profile and asks the GUI
 * director to show it. Dismissing the popup hides it. The share button shows the Facebook-required
 * alert to guests; for other users it disables the popup while sharing, hides it on success and
 * re-enables it on cancel or error. SetGUIDirector must be called before ShowLotteryPrize.
 */
using System;
using System.Collections.Generic;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.Common;
using iGUI;
using ZennoNix.FBDialogs;
using IxleNor;

public class LotteryLogicHelper
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(LotteryLogicHelper));

    /// <summary>
    /// Set after construction through SetGUIDirector; ShowLotteryPrize asserts that it is present.
    /// </summary>
    private LotteryGUIDirector m_guiDirector;
    /// <summary>
    /// Used only in log messages.
    /// </summary>
    private string m_id;

	
	public LotteryLogicHelper(string id)
	{
        m_id = id;
        LOG.Debug("LotteryLogicHelper started: " + m_id);
	}

	public void SetGUIDirector(LotteryGUIDirector guiDirector)
	{
        IxleNor.Debug.Assert(guiDirector != null);
        m_guiDirector = guiDirector;
	}

    public bool IsNextDayInRowBecame()
    {
        return LotteryManager.GetInstance().IsNextDayInRowBecame;
    }

	public void ShowLotteryPrize()
	{
		IxleNor.Debug.Assert(m_guiDirector != null);

        LOG.Debug("LotteryLogicHelper(" + m_id + "):ShowLotteryPrize");

		DateTime nextDayStart = DateTime.Now;
		TimeSpan gameStart = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.game_day_start"));
		TimeSpan notificationShow = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.game_day_start_notification"));
		// Finds the next game-day start, then moves to the notification time on that date. For
		// example, with a day start of 04:00, a notification time of 10:00 and the time now 06:00:
		// 04:00 today has passed, so the day start becomes tomorrow 04:00 and the result is
		// tomorrow 10:00.
		nextDayStart = nextDayStart.Date + gameStart;
		if (nextDayStart.CompareTo(DateTime.Now) <= 0)
			nextDayStart = nextDayStart.AddDays(1);
		nextDayStart = nextDayStart.Date + notificationShow;
		
		// The notification is scheduled before the prize check, so it is set even when no prize
		// exists for this streak.
		GameObjectGameSingleton<NotificationsManager>.GetInstance().ScheduleEventAt(NotificationsManager.NotificationEvent.LOTTERY_READY, nextDayStart);

        // GetCurrentDayInRow also clears LotteryManager's IsNextDayInRowBecame flag, so
        // IsNextDayInRowBecame returns false after this call.
        int daysInRow = LotteryManager.GetInstance().GetCurrentDayInRow();
        
        List<LotteryPrize> lotteryPrizes = CatalogManager.Shared.LotteryPrizesManager.GetLotteryPrizeForDaysInRow(daysInRow);

		if (lotteryPrizes.Count == 0)
        {
            LOG.Debug("There is not prizes for this DaysInRow number: " + LotteryManager.GetInstance().GetCurrentDayInRow());
            return;
        }
		
		// The integer overload of Random.Range excludes its upper bound, so the index stays within
		// 0 to Count-1.
		LotteryPrize prize = lotteryPrizes[UnityEngine.Random.Range(0, lotteryPrizes.Count)];

        // The reward is granted before the popup appears, so dismissing the popup or failing to
        // share does not take it back.
        GameObjectGameSingleton<UserProfileManager>.GetInstance().ReceivePrizeForEveryDayLottery(prize.Reward);

        // Maps the visit streak into the range 1 to LotteryDaysCount. With 7 lottery days, day 7
        // gives 0, which becomes 7 and marks the last day; day 8 gives 1 and day 14 gives 7.
        int currectDayInLotteryCircle = daysInRow % CatalogManager.Shared.LotteryPrizesManager.LotteryDaysCount;
        if (currectDayInLotteryCircle == 0)
            currectDayInLotteryCircle = CatalogManager.Shared.LotteryPrizesManager.LotteryDaysCount;

        m_guiDirector.ShowLotteryPrize(currectDayInLotteryCircle, currectDayInLotteryCircle == CatalogManager.Shared.LotteryPrizesManager.LotteryDaysCount,
            prize.Reward, delegate(IDialog prizeScreen) 
            {
                m_guiDirector.HideLotteryPrize(prizeScreen);
            }, delegate(IDialog prizeScreen)
            {
                bool isUserAGuest = GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest();
                if (isUserAGuest)
                {
                    m_guiDirector.ShowNotFBAlert();
                }
                else
                {
                    // The popup is made passive while the share runs, and one of the callbacks
                    // below either hides it or re-enables it.
                    m_guiDirector.DisableLotteryPrize(prizeScreen);
                    ShareingHelper.ShareLotteryReward(delegate() 
                    { 
                        // successfullyCompleted
                        m_guiDirector.HideLotteryPrize(prizeScreen);
                    },
                    delegate()
                    {
                        // cancelled
                        m_guiDirector.EnableLotteryPrize(prizeScreen);
                    },
                    delegate(string error)
                    {
                        // Error occured.
                        ShareingHelper.HandleErrorWithMessage("ShareLotteryReward", error, m_guiDirector.m_messagesGUI, 
                            delegate()
                            {
                                m_guiDirector.EnableLotteryPrize(prizeScreen);
                            });
                    }
                    );

                }

            }
        );
	}
}
