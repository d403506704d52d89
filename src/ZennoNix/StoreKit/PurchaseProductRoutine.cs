/*
 * Starts a store purchase for one product description through StoreKitAndroid and waits until one
 * of four callbacks reports Success, Cancelled, Failed or Pending, which GetResult then returns.
 */
using System.Collections;

namespace ZennoNix.StoreKit
{
    public class PurchaseProductRoutine : BaseRoutineWithResult<PurchaseProductRoutine.StoreKitPurchaseStatus>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(PurchaseProductRoutine));

        public enum StoreKitPurchaseStatus
        {
            Unknown,
            Success,
            Cancelled,
            Failed,
            Pending,
        }

        public PurchaseProductRoutine(PurchaseDescription purchaseDescription)
        {
            m_purchaseDescription = purchaseDescription;
        }

        private StoreKitPurchaseStatus m_result;
        private PurchaseDescription m_purchaseDescription;

        public override IEnumerator Run()
        {
            LOG.Info("PurchaseProductRoutine");
            bool answerReceived = false;
            // Reset here so each run starts from Unknown. The constructor leaves m_result at its
            // default, which is also Unknown because it is the first enum member.
            m_result = StoreKitPurchaseStatus.Unknown;

            // The four delegates are passed in the order success, cancel, failure, pending. Each
            // one sets its status and ends the wait, and there is no timeout.
            StoreKitAndroid.Shared().PurchaseProduct(m_purchaseDescription, delegate() {
                LOG.Info("PurchaseProduct succeed");
                m_result = StoreKitPurchaseStatus.Success;
                answerReceived = true;
            }, delegate() {
                LOG.Info("PurchaseProduct cancelled");
                m_result = StoreKitPurchaseStatus.Cancelled;
                answerReceived = true;
            }, delegate() {
                LOG.Info("PurchaseProduct failed");
                m_result = StoreKitPurchaseStatus.Failed;
                answerReceived = true;
            }, delegate() {
                LOG.Info("PurchaseProduct pending");
                m_result = StoreKitPurchaseStatus.Pending;
                answerReceived = true;
            });

            while (!answerReceived)
            {
                yield return null;
            }
        }

        #region BaseRoutine implementation

        public override StoreKitPurchaseStatus GetResult()
        {
            return m_result;
        }

        #endregion BaseRoutine implementation
    }
}
