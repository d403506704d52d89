/*
 * Plain data holders for one mini game session: the scene, the location, an optional tournament,
 * record competition or global tournament, and the competitor profiles. The only logic is
 * Competition's ToString, which formats its fields as multi-line text.
 */
using UnityEngine;
using System.Collections.Generic;
using ZennoNix.Catalog;
using static ZennoNix.Catalog.RecordsUnlock;
using ZennoNix.UserProfile;
using IxleNor;

namespace Minigame
{
    public class MiniGameParams
    {
        public MiniGameParams()
        {
        }

        public string SceneName { get; set; }

        public FishingLocation Location { get; set; }

        public Tournament Tournament { get; set; }

        public Competition Competition { get; set; }

        public GlobalTournament GlobalTournament { get; set; }

        /// <summary>
        /// Set while the mini game starts, and only when Tournament is not null.
        /// </summary>
        public UPProfile[] CompetitorsProfiles { get; set; }

    }
    
    public class Competition
    {
		public string competitionOwnerId;
		public string competitionOwnerName;
		public string recordsBuildingUID;
		public RecordTerm competitionTerm;
		public float competitionDurationSeconds;
		public RecordEntry[] standings;
		public RecordPrize[] prizes;

        public override string ToString()
        {
            // Prizes are left out of the text; standings are formatted through ElementsToString.
            return string.Format("[Competition] owner:{0} ({1})\nbuildingUID: {2}\nstandings: {3}\nterm: {4}\nduration: {5}",
                                 competitionOwnerName, competitionOwnerId, recordsBuildingUID,
                                 standings.ElementsToString(), competitionTerm, competitionDurationSeconds);
        }
    }
    
    public class GlobalTournamentStandings
    {
		public string name;
		public string points;
    
    }
    
    public class GlobalTournament
    {
		public string name;
        public string sessionId;
        public int castsLeft;
        public int fishesCount;
        public FishSpecies fishSpecies;
        public List<GlobalTournamentCompetitor> competitors;
        public Reward[] prizes;
    }
}
