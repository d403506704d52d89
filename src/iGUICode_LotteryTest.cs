/*
 * Test screen that draws an immediate-mode button each GUI frame. A click builds a sample user,
 * then shows a lottery popup for six days with the catalog's prize for that streak. Dismissing the
 * popup or clicking its share button removes it from the root. Awake loads the catalog and starts
 * the main timer, and the prize lookup in OnGUI depends on both.
 */
using UnityEngine;

using iGUI;
using System;

using ZennoNix;
using log4net;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

public class iGUICode_LotteryTest : MonoBehaviour
{
	[HideInInspector]
	public iGUIRoot root1;

	static iGUICode_LotteryTest instance;

	void Awake()
	{
		instance = this;
		// The catalog has to be initialised before OnGUI, because the prize lookup there reads
		// CatalogManager.Shared.
		CatalogManager.Initialize("_Catalog/Catalog");
		MainTimer.InitTimer(DateTime.Now);
	}
	
        public static iGUICode_LotteryTest getInstance( )
	{
		return instance;
	}
    public void OnGUI()
    {
        int x = 800;

        int bWidth = 200;
        int bHeight = 30;

        int yOffset = 10;
        int interval = 10;

        // GUI.Button returns true only in the frame the click happens, so each click creates a new
        // popup.
        if (GUI.Button(new Rect(x, yOffset, bWidth, bHeight), "Popup"))
        {
            UPUser user = new UPUser("123");
            user.Profile.Name = "name";
            user.Profile.Level = 2;
            user.Profile.LastPlant = DateTime.Now;
            user.Profile.LastClient = DateTime.Now;
            user.Profile.LastFriendActionTime = DateTime.Now;

            SmartPrefab<iGUISmartPrefab_LotteryPopup> popup = SmartPrefab<iGUISmartPrefab_LotteryPopup>.Create(root1);
            popup.Script.SetDaysNumber(6);
            // The first prize for a six-day streak is used, so the catalog must return at least
            // one entry for six days.
            popup.Script.SetPrize(CatalogManager.Shared.LotteryPrizesManager.GetLotteryPrizeForDaysInRow(6)[0].Reward);
            // Both handlers remove the popup's root element from root1, so either closing path
            // takes it off the screen.
            popup.Script.Dismissed += (sender) =>
            {
                root1.removeElement(popup.Script.GetRootElement());
            };

            popup.Script.ShareButtonClicked += (sender) =>
            {
                root1.removeElement(popup.Script.GetRootElement());
            };
        }

        yOffset += bHeight + interval;
    }
}
