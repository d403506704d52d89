using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>The end of a tournament or record competition: the player's place, the standings and the prize; OK leaves.</summary>
public class iGUISmartPrefab_TournamentEndPopupBase : SmartObjectBase, IDialog
{
	[HideInInspector]
	public iGUILabel tournamentEndTitleLabel;
	[HideInInspector]
	public iGUILabel tournamentEndPlaceLabel;
	[HideInInspector]
	public iGUILabel tournamentEndStandingsLabel;
	[HideInInspector]
	public iGUILabel tournamentEndPrizeLabel;
	[HideInInspector]
	public iGUIButton tournamentEndOkButton;

	public event Action<IDialog> OkClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(tournamentEndOkButton, delegate(iGUIElement c) { if (OkClicked != null) OkClicked(this); });
	}

	/// <summary>The place is zero-based, as the tournaments count it; the prize text may be empty.</summary>
	public void SetResult(ITournamentDataSource tournament, string title, string prizeText)
	{
		tournamentEndTitleLabel.label.text = title;
		tournamentEndPlaceLabel.label.text = Localization.Translate("IDS_TOURNAMENT_END_PLACE", tournament.PlayerPlace + 1, tournament.CompetitorsCount);
		tournamentEndStandingsLabel.label.text = iGUISmartPrefab_FishingTournamentPanel.FormatStandings(tournament);
		tournamentEndPrizeLabel.label.text = prizeText;
	}
}
