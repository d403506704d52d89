/*
 * Shared base for quest conditions that count toward a target. The count lives in the quest state
 * object passed in rather than in the controller. Changes reach the outside through two callbacks:
 * conditionUpdated reports progress and conditionReady reports completion. Subclasses subscribe to
 * game events, update StateNumber, and call ConditionReady once IsConditionTrue holds.
 */
using System;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.Catalog;
using IxleNor;

namespace ZennoNix.Quests
{
    public abstract class BaseCountableQuestConditionController : ICountableQuestConditionController, IQuestConditionController
    {
        protected UPQuestConditionState m_state;

        private Action<IQuestConditionController> m_conditionReady;
        private Action<IQuestConditionController> m_conditionUpdated;
        private ICountableQuestCondition m_questConditionDescription;

        public abstract void Reset();

        public abstract bool IsConditionTrue();

        protected BaseCountableQuestConditionController(
            ICountableQuestCondition questConditionDescription,
            Action<IQuestConditionController> conditionReady,
            Action<IQuestConditionController> conditionUpdated,
            UPQuestConditionState state)
        {
            m_state = state;
            m_conditionReady = conditionReady;
            m_conditionUpdated = conditionUpdated;
            m_questConditionDescription = questConditionDescription;
        }

        /// <summary>
        /// Writing the same value does nothing. A change that leaves the condition false calls
        /// conditionUpdated; a change that makes it true does not, and completion is left to the
        /// subclass's ConditionReady call.
        /// </summary>
        protected int StateNumber
        {
            get
            {
                return m_state.Number;
            }
            set
            {
                if(m_state.Number != value)
                {
                    m_state.Number = value;
                    if(!IsConditionTrue())
                    {
                        m_conditionUpdated(this);
                    }
                }
            }
        }

        protected void ConditionReady()
        {
            // ConditionReady must only be called when the condition already holds; subclasses
            // check IsConditionTrue before calling it.
            Debug.Assert(IsConditionTrue(), "Quest condition can not be set as ready when conditon is false.");

            // A null ready callback means completion goes unreported.
            if(m_conditionReady != null)
            {
                m_conditionReady(this);
            }
        }

        public int GetCount()
        {
            return m_state.Number;
        }

        public void SkipForMoney()
        {
            // Skipping writes the description's count straight into the state, bypassing the
            // StateNumber setter so conditionUpdated is not called, and then signals ready.
            m_state.Number = m_questConditionDescription.GetCount();
            ConditionReady();
        }
    }
}
