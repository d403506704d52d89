/*
 * Shows each global tournament screen as an alert of the messages container and passes each button
 * press to a caller's callback, usually along with the alert that was pressed so the caller can
 * hide it. The list and the details each keep two things: a builder closure (m_showList,
 * m_showDetails) and the alert now on screen (m_list, m_details). Hiding clears only the alert, so
 * the Show method can run the builder again and redraw the screen with fresh times and fees.
 * Pressing Close on either screen drops its builder, and that screen stays gone until the caller
 * shows it again with new data. The policy, standings, result, active-session and message screens
 * are one-shot alerts with no stored state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using iGUI;
using Minigame;
using ZennoNix;
using ZennoNix.Common;
using ZennoNix.UserProfile;

/// <summary>
/// The global tournaments' screens: the policy, the list, a tournament's details and standings,
/// the active-session question, the final result and the messages. Each screen is an alert of the
/// scene's messages; a screen hidden for another one can be shown again as it was.
/// </summary>
public class GlobalTournamentsGUIDirector
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GlobalTournamentsGUIDirector));

	private IDialogDisplay m_dialogDisplay;
	private MessagesGUIContainer m_messages;

	/// <summary>
	/// The alert on screen now. It is null while hidden and from the moment one of its buttons is
	/// pressed.
	/// </summary>
	private AlertController<iGUISmartPrefab_WarningPopup> m_list;
	private AlertController<iGUISmartPrefab_WarningPopup> m_details;
	/// <summary>
	/// These rebuild the list or the details with their captured data. Each is null once Close has
	/// been pressed on that screen.
	/// </summary>
	private Action m_showList;
	private Action m_showDetails;

	/// <summary>
	/// dialogDisplay must not be null (asserted). messages is not checked, but every Show and
	/// message method goes through it.
	/// </summary>
	public GlobalTournamentsGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messages)
	{
		IxleNor.Debug.Assert(dialogDisplay != null);
		m_dialogDisplay = dialogDisplay;
		m_messages = messages;
	}

	public void ShowThrobber()
	{
		m_messages.ShowThrobber();
	}

	public void HideThrobber()
	{
		m_messages.HideThrobber();
	}

	public void ShowTournamentPolicy(Action<AlertController<iGUISmartPrefab_WarningPopup>> accepted, Action<AlertController<iGUISmartPrefab_WarningPopup>> declined)
	{
		// The variable is declared first so the button lambda can capture it. By the time a button
		// is pressed it holds the returned controller. Index 0 (OK) calls accepted and any other
		// index calls declined.
		AlertController<iGUISmartPrefab_WarningPopup> policy = null;
		policy = m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_POLICY"),
			new string[] { Localization.Translate("IDS_OK"), Localization.Translate("IDS_CANCEL") },
			index => (index == 0 ? accepted : declined)(policy));
	}

	public void HideTournamentPolicy(AlertController<iGUISmartPrefab_WarningPopup> policy)
	{
		if (policy != null && policy.IsShown)
			policy.Hide();
	}

	/// <summary>
	/// The list: one button per tournament (active ones first, as given), and Close.
	/// </summary>
	public void ShowGlobalTournamentsList(UPGlobalTournament[] tournaments, Action<AlertController<iGUISmartPrefab_WarningPopup>, string> detailsRequested)
	{
		// The closure captures the tournaments and the handler, so ShowTournamentsList can draw
		// the list again with EndText worked out anew against the current time. With 3
		// tournaments, indexes 0 to 2 pick a tournament and index 3 is Close.
		m_showList = () =>
		{
			StringBuilder text = new StringBuilder(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LIST_TITLE"));
			foreach (UPGlobalTournament t in tournaments)
				text.Append("\n").Append(t.TourName).Append(": ").Append(EndText(t));
			string[] buttons = tournaments.Select(t => t.TourName).Concat(new[] { Localization.Translate("IDS_CLOSE") }).ToArray();
			m_list = m_messages.ShowAlert(text.ToString(), buttons, index =>
			{
				// m_list is cleared before the handler runs, so ShowTournamentsList can rebuild
				// the list later. Close also drops the builder, which turns later
				// ShowTournamentsList calls into no-ops.
				AlertController<iGUISmartPrefab_WarningPopup> list = m_list;
				m_list = null;
				if (index < tournaments.Length)
					detailsRequested(list, tournaments[index].TournamentId);
				else
					m_showList = null;
			});
		};
		m_showList();
	}

	public void ShowTournamentsList()
	{
		// Does nothing while the list is already shown or after Close was pressed.
		if (m_list == null && m_showList != null)
			m_showList();
	}

	public void HideTournamentsList()
	{
		// Keeps m_showList, so the same list can be shown again afterwards.
		if (m_list != null && m_list.IsShown)
			m_list.Hide();
		m_list = null;
	}

	/// <summary>
	/// Name, win condition, fees, end and the leader; Join (only while it runs), More info,
	/// Standings and Back.
	/// </summary>
	public void ShowGlobalTournamentDetails(UPGlobalTournament tournament, bool fromResult,
	                                        Action<AlertController<iGUISmartPrefab_WarningPopup>> joinClicked,
	                                        Action<AlertController<iGUISmartPrefab_WarningPopup>> moreInfoClicked,
	                                        Action<AlertController<iGUISmartPrefab_WarningPopup>> resultsClicked,
	                                        Action<AlertController<iGUISmartPrefab_WarningPopup>> closed)
	{
		// Join exists only while EndDate is after MainTimer.Now, so the button indexes shift. For
		// an ended tournament, index 0 is More info. The actions list is filled in step with
		// titles, so the pressed index always picks its matching action.
		m_showDetails = () =>
		{
			bool active = tournament.EndDate.CompareTo(MainTimer.Now) > 0;
			string text = string.Format(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_DETAILS"), tournament.TourName,
				GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().VictoryConditionDescription(tournament.WinConditionFishesAmount, tournament.WinConditionFish),
				tournament.CoinsEntryFee, tournament.ShinersEntryFee, EndText(tournament), tournament.Location != null ? Localization.Translate(tournament.Location.XmlModel.Name) : string.Empty)
				+ "\n" + AffordText(tournament);
			var actions = new System.Collections.Generic.List<Action<AlertController<iGUISmartPrefab_WarningPopup>>>();
			var titles = new System.Collections.Generic.List<string>();
			if (active)
			{
				titles.Add(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_JOIN"));
				actions.Add(joinClicked);
			}
			titles.Add(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_MORE_INFO"));
			// m_details is already null when this action runs, so ShowTournamentDetails redraws
			// the details right after the caller's handler.
			actions.Add(details => { moreInfoClicked(details); ShowTournamentDetails(); });
			titles.Add(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_STANDINGS"));
			actions.Add(resultsClicked);
			titles.Add(Localization.Translate("IDS_CLOSE"));
			// The builder is dropped before closed runs, so ShowTournamentDetails does nothing
			// afterwards.
			actions.Add(details => { m_showDetails = null; closed(details); });
			m_details = m_messages.ShowAlert(text, titles.ToArray(), index =>
			{
				AlertController<iGUISmartPrefab_WarningPopup> details = m_details;
				m_details = null;
				actions[index](details);
			});
		};
		m_showDetails();
	}

	public void ShowTournamentDetails()
	{
		if (m_details == null && m_showDetails != null)
			m_showDetails();
	}

	public void HideTournamentDetails()
	{
		if (m_details != null && m_details.IsShown)
			m_details.Hide();
		m_details = null;
	}

	/// <summary>
	/// The join button's state follows the player's coins and shiners: the details are drawn again.
	/// </summary>
	public void UpdateTournamentDetailsJoinButtonColor()
	{
		// Redraws only details that are on screen. Hidden details get a fresh AffordText when
		// ShowTournamentDetails next runs.
		if (m_details != null)
		{
			HideTournamentDetails();
			ShowTournamentDetails();
		}
	}

	public void ShowGlobalTournamentResults(UPGlobalTournament tournament, Action<AlertController<iGUISmartPrefab_WarningPopup>> closed)
	{
		AlertController<iGUISmartPrefab_WarningPopup> results = null;
		// Each top session becomes a line such as "Name - 12.3 lbs", and StandingsText numbers the
		// lines from 1.
		results = m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_STANDINGS") + ": " + tournament.TourName + "\n" +
			StandingsText(tournament.TopSessions.Select(s => s.UserName + " - " + string.Format("{0:F1} lbs", s.Points)).ToArray()),
			new string[] { Localization.Translate("IDS_CLOSE") }, index => closed(results));
	}

	/// <summary>
	/// The final standings, the player's place and prize; closing it takes the prize.
	/// </summary>
	public void ShowGlobalTournamentResult(GlobalTornamentInstance tournament, Action closed)
	{
		// PlayerPlace is zero-based. Place 0 is shown as 1 and takes Prizes[0]. Any place at or
		// beyond the number of prizes gets the no-prize text.
		int place = tournament.PlayerPlace;
		string prize = place < tournament.Prizes.Length ? PrizeText(tournament.Prizes[place]) : Localization.Translate("IDS_GLOBAL_TOURNAMENTS_NO_PRIZE");
		string text = string.Format(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_RESULT"), tournament.Name, place + 1, prize) + "\n" +
			StandingsText(tournament.Standings.Select(s => string.Format(tournament.ResultFormat, s.Points) + " " + s.Name).ToArray());
		m_messages.ShowAlert(text, new string[] { Localization.Translate("IDS_CONTINUE") }, index => closed());
	}

	public void ShowActiveSessionFound(string activeTournamentName, Action continueActive, Action startNew, Action cancelled)
	{
		// Index 0 continues the active session, index 1 starts a new one, and any other index
		// cancels.
		m_messages.ShowAlert(string.Format(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_ACTIVE_SESSION_FOUND"), activeTournamentName),
			new string[] { Localization.Translate("IDS_CONTINUE"), Localization.Translate("IDS_GLOBAL_TOURNAMENTS_START_NEW"), Localization.Translate("IDS_CANCEL") },
			index => (index == 0 ? continueActive : index == 1 ? startNew : cancelled)());
	}

	public void ShowInternetOfflineMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_NO_INTERNET"));
	}

	public void ShowNoTournamentsNowMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_NONE"));
	}

	public void ShowTournamentsListParsingErrorMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LIST_PARSING_ERROR"));
	}

	public void ShowTournamentsListRequestErrorMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LIST_REQUEST_ERROR"));
	}

	public void ShowStartingTournamentNotFoundMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_NOT_FOUND"));
	}

	public void ShowStartingTournamentIsOverMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_IS_OVER"));
	}

	public void ShowTournamentStartFailedMessage()
	{
		m_messages.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_START_FAILED"));
	}

	private static string EndText(UPGlobalTournament tournament)
	{
		// Zero or negative time left reads as ended. Otherwise the hours are total hours and can
		// go past 24: 1 day 2 h 5 min left gives 26 and 5.
		TimeSpan left = tournament.EndDate - MainTimer.Now;
		if (left.Ticks <= 0)
			return Localization.Translate("IDS_GLOBAL_TOURNAMENTS_ENDED");
		return string.Format(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_ENDS_IN"), (int)left.TotalHours, left.Minutes);
	}

	private static string AffordText(UPGlobalTournament tournament)
	{
		UserProfileResourcesManager resource = GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource;
		// Both fees must be affordable. The coin fee is checked against Currency.Coins and the
		// shiner fee against Currency.Money.
		bool affordable = resource.HaveEnoughMoneyOrCoins(tournament.CoinsEntryFee, Currency.Coins) && resource.HaveEnoughMoneyOrCoins(tournament.ShinersEntryFee, Currency.Money);
		return Localization.Translate(affordable ? "IDS_GLOBAL_TOURNAMENTS_FEE_AFFORDABLE" : "IDS_GLOBAL_TOURNAMENTS_FEE_NOT_AFFORDABLE");
	}

	private static string PrizeText(ZennoNix.Catalog.Reward reward)
	{
		return string.Format(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_PRIZE"), reward.XmlModel.Coins, reward.XmlModel.Money);
	}

	private static string StandingsText(string[] lines)
	{
		StringBuilder text = new StringBuilder();
		// Numbers the lines from 1 and trims the last newline. An empty array gives an empty
		// string.
		for (int i = 0; i < lines.Length; i++)
			text.Append(i + 1).Append(". ").Append(lines[i]).Append("\n");
		return text.ToString().TrimEnd('\n');
	}
}
