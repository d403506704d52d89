/*
 * Completes a quest condition the first time a fish is added to a lake, optionally limited to one
 * lake and one species. It subscribes in the constructor and unsubscribes in Reset, which the
 * finalizer also calls. Unlike the countable controllers it derives from
 * BaseQuestConditionController, and its count only has to reach 1.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.UserProfile;

namespace ZennoNix.Quests
{
    public class AddFishToLakeQuestConditionController : BaseQuestConditionController
    {
        private AddFishToLakeQC QuestConditionDescription;

        public AddFishToLakeQuestConditionController(
            AddFishToLakeQC questConditionDescription,
            Action<IQuestConditionController> conditionReady,
            Action<IQuestConditionController> conditionUpdated,
            UPQuestConditionState state)
            : base(questConditionDescription, conditionReady, conditionUpdated, state)
        {
            QuestConditionDescription = questConditionDescription;

            Init();
        }

        public override void Reset()
        {
            GameEventsManager.SharedInstance.FishAddedToLake -= FishAddedToLake;
        }

        ~AddFishToLakeQuestConditionController()
        {
            Reset();
        }

        public void Init()
        {
            GameEventsManager.SharedInstance.FishAddedToLake += FishAddedToLake;
        }

        private void FishAddedToLake(Lake lake, FishSpecies fishSpecies)
        {
            if(IsConditionTrue())
            {
                return;
            }

            // A null Lake or FishSpecies matches anything, and both filters must pass; for
            // example, a lake-only condition accepts any species added to that lake.
            if(QuestConditionDescription.Lake == null || QuestConditionDescription.Lake.XmlModel.id.Equals(lake.XmlModel.id))
            {
                if(QuestConditionDescription.FishSpecies == null || QuestConditionDescription.FishSpecies.XmlModel.id.Equals(fishSpecies.XmlModel.id))
                {
                    // The early return blocks every later event, so the count goes from 0 to 1 and
                    // then stops.
                    StateNumber += 1;
                }
            }

            if(IsConditionTrue())
            {
                ConditionReady();
            }
        }

        public override bool IsConditionTrue()
        {
            // Any positive count counts as complete, so a state restored with a count above 0 is
            // already complete at construction.
            return StateNumber > 0;
        }

        public override string ToString()
        {
            return QuestConditionDescription + "/" + StateNumber + "/" + IsConditionTrue();
        }
    }
}
