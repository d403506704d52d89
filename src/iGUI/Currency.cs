namespace iGUI
{
	/// <summary>The kinds of resource a price or a reward is counted in.</summary>
	public enum Currency
	{
		Coins,
		Money,
		Experience,
		Reputation,
		Invitation
	}
}
