/*
 * Finalizes one purchase transaction with StoreKitAndroid and ends Run only after the store's
 * completion callback has fired; it has no result.
 */
using System.Collections;

namespace ZennoNix.StoreKit
{
    public class FinalizeTransactionRoutine : BaseRoutine
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(FinalizeTransactionRoutine));

        public FinalizeTransactionRoutine(PurchaseTransaction transaction)
        {
            m_transaction = transaction;
        }

        private PurchaseTransaction m_transaction;

        public override IEnumerator Run()
        {
            LOG.Info("FinalizeTransactionRoutine");
            bool answerReceived = false;

            StoreKitAndroid.Shared().FinalizePurchaseTransaction(m_transaction, delegate() {
                LOG.Info("FinalizeTransactionRoutine completed");
                answerReceived = true;
            });

            // Yields one frame at a time, with no timeout, until the callback arrives.
            while (!answerReceived)
            {
                yield return null;
            }
        }
    }
}
