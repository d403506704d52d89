/*
 * Counts fish received through large-stock events toward a quest target, optionally limited to one
 * species. The constructor subscribes to the game event, and Reset, which the finalizer also
 * calls, unsubscribes. Counts go through the base class's StateNumber, which stores them in the
 * quest state and reports progress. ConditionReady fires once the target is reached.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.Quests
{
    public class AcquireLargeStockOfFishQuestConditionController : BaseCountableQuestConditionController
    {
        private AcquireLargeStockOfFishQC QuestConditionDescription;

        public AcquireLargeStockOfFishQuestConditionController(
            AcquireLargeStockOfFishQC questConditionDescription,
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
            GameEventsManager.SharedInstance.ReceviedLargeStockOfFishes -= ReceviedLargeStockOfFishes;
        }

        ~AcquireLargeStockOfFishQuestConditionController()
        {
            Reset();
        }

        public void Init()
        {
            GameEventsManager.SharedInstance.ReceviedLargeStockOfFishes += ReceviedLargeStockOfFishes;
        }

        private void ReceviedLargeStockOfFishes(UserProfile.UPLargeStockOfFishes fishStock)
        {
            // Stocks that arrive after the target is reached are ignored, so the count never moves
            // again.
            if(IsConditionTrue())
            {
                return;
            }

            // A null Object accepts any species; otherwise the species ids must match.
            if(QuestConditionDescription.Object == null || fishStock.Species.XmlModel.id.Equals(QuestConditionDescription.Object.XmlModel.id))
            {
                StateNumber += fishStock.Count;
            }

            // Clamps the count to the target. Example: with target 10 and count 7, a stock of 5
            // gives 12, which is cut to 10. Both writes leave the condition true, so the setter
            // skips conditionUpdated and only ConditionReady fires.
            if(StateNumber > QuestConditionDescription.Number)
            {
                StateNumber = QuestConditionDescription.Number;
            }

            if(IsConditionTrue())
            {
                ConditionReady();
            }
        }

        public override bool IsConditionTrue()
        {
            // The condition holds once the count is at least the target Number.
            return StateNumber >= QuestConditionDescription.Number;
        }

        public override string ToString()
        {
            return QuestConditionDescription + "/" + StateNumber + "/" + IsConditionTrue();
        }
    }
}
