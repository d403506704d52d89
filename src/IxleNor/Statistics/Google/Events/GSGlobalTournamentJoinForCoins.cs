/*
 * Records coins spent to join a global tournament, with the tournament name as the label and the
 * coin amount as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSGlobalTournamentJoinForCoins : BaseGSEvent
    {
        public GSGlobalTournamentJoinForCoins(string name, int coinsAmount)
            : base()
        {
			AddParameter("ec", "global_tournament");
            AddParameter("ea", "coins_spent_for_join");
            AddParameter("el", name);
            AddParameter("ev", coinsAmount.ToString());
        }
    }
}
