/*
 * Counts help requests toward a target Number taken from the condition description. Each
 * HelpWasAsked event adds one through the base class's StateNumber, which saves it in the quest
 * state and reports progress; reaching the target calls ConditionReady. The subscription is made
 * in the constructor and removed by Reset or the finalizer.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.UserProfile;

namespace ZennoNix.Quests
{
    public class AskForHelpQuestConditionController : BaseCountableQuestConditionController
    {
        private AskForHelpQC QuestConditionDescription;

        public AskForHelpQuestConditionController(
            AskForHelpQC questConditionDescription,
            Action<IQuestConditionController> conditionReady,
            Action<IQuestConditionController> conditionUpdated,
            UPQuestConditionState state) : base(questConditionDescription, conditionReady, conditionUpdated, state)
        {
            QuestConditionDescription = questConditionDescription;

            Init();
        }

        public override void Reset()
        {
            GameEventsManager.SharedInstance.HelpWasAsked -= HelpWasAsked;
        }

        ~AskForHelpQuestConditionController()
        {
            Reset();
        }

        public void Init()
        {
            GameEventsManager.SharedInstance.HelpWasAsked += HelpWasAsked;
        }

        private void HelpWasAsked()
        {
            // Requests made after completion are ignored, so the count stops at the target.
            if (IsConditionTrue())
            {
                return;
            }

            // Example: with target 3, a count of 2 becomes 3. The setter sees the condition is now
            // true and skips conditionUpdated, and ConditionReady then fires.
            StateNumber += 1;

            if(IsConditionTrue())
            {
                ConditionReady();
            }
        }

        public override bool IsConditionTrue()
        {
            return StateNumber >= QuestConditionDescription.Number;
        }

        public override string ToString()
        {
            return QuestConditionDescription + "/" + StateNumber + "/" + IsConditionTrue();
        }
    }
}
