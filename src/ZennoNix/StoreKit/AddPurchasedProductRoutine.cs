/*
 * Coroutine that asks the user profile manager to add a purchased reward and waits until success,
 * failure or a lost connection answers, whichever comes first. The handlers live in fields and are
 * cleared on the first answer, so later callbacks do nothing and the lost-connection subscription
 * is removed.
 */
using System.Collections;

using ZennoNix.Catalog;
using IxleNor;

namespace ZennoNix.StoreKit
{
    public class AddPurchasedProductRoutine : BaseRoutineWithResult<AddPurchasedProductRoutine.AddPurchasedProductStatus>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(AddPurchasedProductRoutine));

        public enum AddPurchasedProductStatus
        {
            Unknown = 0,
            Success,
            Failed,
            LostConnection
        }

        private AddPurchasedProductStatus m_result;
        private Reward m_product;
        private string m_productLabel;
        /// <summary>
        /// Loop condition for Run; reset on each run.
        /// </summary>
        private bool AnswerReceived;

        public AddPurchasedProductRoutine(Reward product, string productLabel)
        {
            m_product = product;
            m_productLabel = productLabel;
            m_result = AddPurchasedProductStatus.Unknown;
        }

        private System.Action m_routineSuccessAction;
        private System.Action m_routineFailedAction;

        public override IEnumerator Run()
        {
            LOG.Info("AddPurchasedProductRoutine");

            // Handlers are installed before the request, so an answer given synchronously inside
            // AddPurchasedProduct is still caught.
            SetHandlers();
            AnswerReceived = false;
            m_result = AddPurchasedProductStatus.Unknown;

            UserProfileManager.GetInstance().AddPurchasedProduct(m_product, m_productLabel, ()=>
                    {
                        // success
                        if (m_routineSuccessAction != null)
                        {
                            m_routineSuccessAction();
                        }
                    },
                    ()=>
                    {
                        // failed
                        if (m_routineFailedAction != null)
                        {
                            m_routineFailedAction();
                        }
                    });

            // No timeout: polls once per frame until one of the three handlers sets the flag.
            while (!AnswerReceived)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Unknown until an answer arrives.
        /// </summary>
        public override AddPurchasedProductStatus GetResult()
        {
            return m_result;
        }


        private void SetHandlers()
        {
            m_routineSuccessAction = new System.Action(OnRoutineSuccess);
            m_routineFailedAction = new System.Action(OnRoutineFailed);

            UserSessionManager.GetInstance().LostConnectionEvent += OnLostConnection;
        }

        /// <summary>
        /// Clearing the fields turns the profile callbacks into no-ops, so only the first answer
        /// sets the result.
        /// </summary>
        private void ClearHandlers()
        {
            m_routineSuccessAction = null;
            m_routineFailedAction = null;

            UserSessionManager.GetInstance().LostConnectionEvent -= OnLostConnection;
        }

        private void OnRoutineSuccess()
        {
            LOG.Info("AddPurchasedProductRoutine success");
            ClearHandlers();
            m_result = AddPurchasedProductStatus.Success;
            AnswerReceived = true;
        }

        private void OnRoutineFailed()
        {
            LOG.Info("AddPurchasedProductRoutine failed");
            ClearHandlers();
            m_result = AddPurchasedProductStatus.Failed;
            AnswerReceived = true;
        }

        /// <summary>
        /// Reported separately from Failed, since the profile request never got an answer.
        /// </summary>
        private void OnLostConnection()
        {
            LOG.Info("AddPurchasedProductRoutine lost connection");
            ClearHandlers();
            m_result = AddPurchasedProductStatus.LostConnection;
            AnswerReceived = true;
        }
    }
}
