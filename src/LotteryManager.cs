/*
 * Tracks whether a new game day has started since the visit-streak count was last read. On each
 * login Init clears the flag and subscribes to NewGameDayBecame, which sets the flag.
 * GetCurrentDayInRow clears the flag and returns the profile's visited-days-in-row count.
 */
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;
using iGUI;
using IxleNor;


public class LotteryManager : GameObjectGameSingleton<LotteryManager>
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(LotteryManager));
    
    public bool IsNextDayInRowBecame
    {
        get;
        private set;
    }

    protected override void InitSingletonInstance()
    {
        GameEventsManager.SharedInstance.UserLogin += Init;
    }

    public int GetCurrentDayInRow()
    {
        // Reading the count clears the flag, so IsNextDayInRowBecame stays false after this call
        // until the next new-day event.
        IsNextDayInRowBecame = false;
        return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.VisitedDaysInRow;
    }

    private void Init()
    {
        LOG.Debug("LotteryManager Init");
        Reset();
        GameEventsManager.SharedInstance.NewGameDayBecame += NewGameDayBecame;
    }

    private void Reset()
    {
        IsNextDayInRowBecame = false;
        // The handler is removed before Init adds it again, so repeated logins keep a single
        // subscription.
        GameEventsManager.SharedInstance.NewGameDayBecame -= NewGameDayBecame;
    }

    private void NewGameDayBecame()
    {
        LOG.Debug("LotteryManager::NewGameDayBecame");
        IsNextDayInRowBecame = true;
    }
}
