/*
 * Asks StoreKitAndroid for purchase transactions that are still pending and waits, with no
 * timeout, until the callback delivers them.
 */
using System.Collections;
using System.Collections.Generic;
using IxleNor;

namespace ZennoNix.StoreKit
{
    public class RequestPendingTransactionsRoutine : BaseRoutineWithResult<PurchaseTransaction[]>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(RequestPendingTransactionsRoutine));

        public RequestPendingTransactionsRoutine()
        {
        }

        public override IEnumerator Run()
        {
            LOG.Info("RequestPendingTransactionsRoutine");
            bool answerReceived = false;

            StoreKitAndroid.Shared().GetPendingTransactions(delegate(PurchaseTransaction[] transactions) {
                LOG.InfoFormat("RequestPendingTransactionsRoutine completed, count == {0}", transactions.Length);
                // The callback stores the transactions as a list, and the loop below keeps Run
                // alive until this has happened.
                m_result = ContainerHelper.CreateList<PurchaseTransaction>(transactions);
                answerReceived = true;
            });

            while (!answerReceived)
            {
                yield return null;
            }
        }

        List<PurchaseTransaction> m_result;

        #region BaseRoutine implementation

        /// <summary>
        /// Returns a new array on each call. The list is set only by the callback, so the result
        /// means something only after Run has finished.
        /// </summary>
        public override PurchaseTransaction[] GetResult()
        {
            return m_result.ToArray();
        }

        #endregion BaseRoutine implementation
    }
}
