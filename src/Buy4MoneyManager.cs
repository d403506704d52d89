/*
 * Singleton wrapper around the store binding. It checks payment availability, fetches product
 * descriptions and pending store transactions, runs purchases, and applies a purchased reward to
 * the profile before finalizing its transaction. A PlayerPrefs integer marks a purchase as in
 * progress (BEGIN) or settled (FINISHED); because it survives restarts, an interrupted purchase is
 * resumed through ShouldProceedPendingTransaction. In memory, a non-null m_processingTransaction
 * or m_purchasedProduct blocks new purchases until processing ends and FetchNewPurchasedProduct
 * hands the reward off. The collections are created only by Reset, which runs on each user login,
 * so methods that use them need a login first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using ZennoNix;
using ZennoNix.StoreKit;
using ZennoNix.Catalog;
using IxleNor;
using Debug = IxleNor.Debug;

public class Buy4MoneyManager : GameObjectGameSingleton<Buy4MoneyManager>
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(Buy4MoneyManager));
    /// <summary>
    /// PlayerPrefs key for the purchase state. A missing key is treated like FINISHED by
    /// CanPurchaseNow and InitSKBinding.
    /// </summary>
    private static string _purchasingFlag = "StoreKitPurchasing";

    /// <summary>
    /// Stored as an int under the flag key. Only BEGIN and FINISHED are ever written.
    /// </summary>
    private enum PURCHASING_STATE
    {
        UNEXPECTED = 0,
        BEGIN,
        FINISHED
    }

    /// <summary>
    /// Outcome of the last PurchaseProduct, read by the logic helper once it completes.
    /// </summary>
    public enum PurchaseStatus
    {
        Unknown = 0,
        Success,
        Cancelled,
        Failed,
        Pending,
    }

    /// <summary>
    /// Result of the last payment-availability check. Login clears it.
    /// </summary>
    private bool m_isSKBindingInitialized;
    private bool m_canMakePayments;

    private List<PurchaseDescription> m_productDescriptions;
    private PurchaseStatus m_purchaseStatus;

    private SurrogateMonobehaviour m_surrogateMonobehaviour;
    /// <summary>
    /// Timeouts read as integer constants and passed to the routines as floats.
    /// </summary>
    private float m_applyingPurchaseTimeout;
    private float m_requestProductsTimeout;

    /// <summary>
    /// Replaced wholesale by each RequestPendingTransactions. The head is the transaction being
    /// applied.
    /// </summary>
    private Queue<PurchaseTransaction> m_pendingTransactions;
    /// <summary>
    /// Non-null while processing is underway. A PurchaseTransaction(null, null) placeholder marks
    /// busy before the real transaction is known.
    /// </summary>
    private PurchaseTransaction m_processingTransaction;
    /// <summary>
    /// Reward applied to the profile and not yet fetched for display.
    /// </summary>
    private Reward m_purchasedProduct;

    protected override void InitSingletonInstance()
    {
        m_surrogateMonobehaviour = SurrogateMonobehaviour.GetSurrogateMonobehaviour();

        m_applyingPurchaseTimeout = CatalogManager.Shared.ConstantsManager.GetIntConstant("const.applying_purchaset_timeout");
        m_requestProductsTimeout = CatalogManager.Shared.ConstantsManager.GetIntConstant("const.shop_opening_timeout");

        // State is initialized on every login, not here.
        GameEventsManager.SharedInstance.UserLogin += Init;
    }

    public IEnumerator InitSKBinding()
    {
        LOG.Info("InitSKBinding");

        CanMakePaymentsRoutine canMakePayments = new CanMakePaymentsRoutine();
        yield return m_surrogateMonobehaviour.StartCoroutine(canMakePayments.Run());
        // Each call repeats the check, so a binding that was lost is seen on the next store
        // opening.
        m_isSKBindingInitialized = canMakePayments.GetResult();
        
        if (m_isSKBindingInitialized)
        {
            yield return m_surrogateMonobehaviour.StartCoroutine(RequestPendingTransactions());

            // Pending transactions with the flag absent or FINISHED get BEGIN persisted. That
            // makes ShouldProceedPendingTransaction true so a restore applies them, and keeps
            // CanPurchaseNow false until then.
            if (m_pendingTransactions.Count > 0)
            {
                // Equivalent to: key absent, or key present with FINISHED.
                if (PlayerPrefs.HasKey(_purchasingFlag) && (PURCHASING_STATE)PlayerPrefs.GetInt(_purchasingFlag) == PURCHASING_STATE.FINISHED
                    || !PlayerPrefs.HasKey(_purchasingFlag))
                {
                    LOG.Info("Found a pending transaction, but failed flag is not set. So we will trying to process it.");
                    SetPurchasingBeginFlag();
                }
            }

        }
    }

    public bool IsSKBindingInitialized()
    {
        return m_isSKBindingInitialized;
    }

    public IEnumerator RequestProductDescriptions(PurchaseProduct[] products)
    {
        LOG.Debug("RequestProductDescriptions");
        RequestProductDescriptionsRoutine requestProductDescriptionsRoutine = new RequestProductDescriptionsRoutine(products, m_requestProductsTimeout);
        yield return m_surrogateMonobehaviour.StartCoroutine(requestProductDescriptionsRoutine.Run());

        // On timeout the previous list is kept instead of being cleared.
        if (!requestProductDescriptionsRoutine.IsTimeout)
        {
            m_productDescriptions.Clear();
            ContainerHelper.AddRange(m_productDescriptions, requestProductDescriptionsRoutine.GetResult());
        }
    }

    public PurchaseDescription[] GetProductDescriptions()
    {
        // Returns a copy, so callers cannot change the stored list.
        return m_productDescriptions.ToArray();
    }

    public bool ShouldProceedPendingTransaction()
    {
        return PlayerPrefs.HasKey(_purchasingFlag) 
               && (PURCHASING_STATE)PlayerPrefs.GetInt(_purchasingFlag) == PURCHASING_STATE.BEGIN
               && m_processingTransaction == null && m_purchasedProduct == null;
    }

    public bool CanPurchaseNow()
    {
        return (!PlayerPrefs.HasKey(_purchasingFlag) || (PURCHASING_STATE)PlayerPrefs.GetInt(_purchasingFlag) == PURCHASING_STATE.FINISHED)
                && m_processingTransaction == null && m_purchasedProduct == null;
    }

    public bool CanFetchNewPurchasedProduct()
    {
        return m_purchasedProduct != null;
    }

    /// <summary>
    /// One-shot hand-off. The stored reward is cleared, which also unblocks CanPurchaseNow.
    /// </summary>
    public Reward FetchNewPurchasedProduct()
    {
        LOG.Info("FetchNewPurchasedProduct");
        Reward result = m_purchasedProduct;
        m_purchasedProduct = null;
        return result;
    }

    public IEnumerator RestoreTransaction()
    {
        LOG.Info("RestoreTransaction");

        Debug.Assert(m_processingTransaction == null, "RestoreTransaction is invoked unexpectedly, while previous transaction processing has not been completed");
        // The placeholder marks the manager busy during the payment check.
        m_processingTransaction = new PurchaseTransaction(null, null);

        CanMakePaymentsRoutine canMakePayments = new CanMakePaymentsRoutine();
        yield return m_surrogateMonobehaviour.StartCoroutine(canMakePayments.Run());
        m_isSKBindingInitialized = canMakePayments.GetResult();

        if (!m_isSKBindingInitialized)
        {
            LOG.Warn("RestoreTransaction stops, CanMakePayments returns false");
            m_processingTransaction = null;
        }
        else
        {
            // Must be cleared before the call, since ProcessPendingTransaction asserts it is null.
            m_processingTransaction = null;
            yield return m_surrogateMonobehaviour.StartCoroutine(ProcessPendingTransaction());
        }
    }

    public IEnumerator ProcessPendingTransaction()
    {
        LOG.Info("ProcessPendingTransaction");

        Debug.Assert(m_processingTransaction == null,
                     "ProcessPendingTransaction is invoked unexpectedly, while previous transaction processing has not been completed");
        m_processingTransaction = new PurchaseTransaction(null, null);

        yield return m_surrogateMonobehaviour.StartCoroutine(RequestPendingTransactions());

        // With nothing pending, the begin flag is settled to FINISHED. ResetPurchasingBeginFlag
        // asserts it was BEGIN.
        if (m_pendingTransactions.Count == 0)
        {
            LOG.Warn("ProcessPendingTransaction stops, RequestPendingTransactions doesn't return transactions");
            ResetPurchasingBeginFlag();
            m_processingTransaction = null;
        }
        else
        {
            // Peeked, not dequeued, so the transaction stays queued until it is finalized.
            m_processingTransaction = m_pendingTransactions.Peek();
            LOG.Info("ProcessPendingTransaction transaction: " + m_processingTransaction.ProductId + "/" + m_processingTransaction.TransactionId);

            Reward product = StoreKitAndroid.Shared().GetProductById(m_processingTransaction.ProductId);

            ApplyPurchasedProductRoutine applyPurchasedProductRoutine =
                new ApplyPurchasedProductRoutine(m_surrogateMonobehaviour, product, StoreKitAndroid.Shared().GetProductLabelById(m_processingTransaction.ProductId), m_applyingPurchaseTimeout);
            yield return m_surrogateMonobehaviour.StartCoroutine(applyPurchasedProductRoutine.Run());

            switch (applyPurchasedProductRoutine.GetResult())
            {
                case ApplyPurchasedProductRoutine.ApplyPurchasedProductStatus.Success:
                    LOG.Info("Purchased product has been added to the profile.");
                    FinalizeTransactionRoutine finalizeTransactionRoutine = new FinalizeTransactionRoutine(m_processingTransaction);
                    // Order: finalize with the store, drop from the queue, record the reward,
                    // clear busy, then settle the flag. The reward is recorded before the flag is
                    // settled.
                    yield return m_surrogateMonobehaviour.StartCoroutine(finalizeTransactionRoutine.Run());
                    m_pendingTransactions.Dequeue();
                    m_purchasedProduct = product;
                    m_processingTransaction = null;
                    ResetPurchasingBeginFlag();
                    break;
                case ApplyPurchasedProductRoutine.ApplyPurchasedProductStatus.Failed:
                    // The flag is settled and busy is cleared, but the transaction is not
                    // finalized. It comes back on the next refresh, where InitSKBinding sets BEGIN
                    // again.
                    LOG.Warn("Purchased product has NOT been added to the profile - failed. So StoreKit transaction finishing will be delayed.");
                    ResetPurchasingBeginFlag();
                    m_processingTransaction = null;
                    break;
                case ApplyPurchasedProductRoutine.ApplyPurchasedProductStatus.Unknown:
                    Debug.Assert(false, "Unexpected AddPurchasedProductRoutine status");
                    break;
            }
        }
    }

    public IEnumerator PurchaseProduct(PurchaseDescription purchaseDescription)
    {
        LOG.Info("PurchaseProduct: " + purchaseDescription.ProductId);
        // Reset first, so a stale status from an earlier purchase is never read.
        m_purchaseStatus = PurchaseStatus.Unknown;

        // Persisted before the store call, so a crash mid-purchase leaves BEGIN for the next
        // session.
        SetPurchasingBeginFlag();

        PurchaseProductRoutine purchaseProductRoutine = new PurchaseProductRoutine(purchaseDescription);
        yield return m_surrogateMonobehaviour.StartCoroutine(purchaseProductRoutine.Run());



        PurchaseProductRoutine.StoreKitPurchaseStatus storekitPurchaseStatus = purchaseProductRoutine.GetResult();

        if (storekitPurchaseStatus == PurchaseProductRoutine.StoreKitPurchaseStatus.Cancelled)
        {
            // Only cancellation settles the flag here. Failed and pending leave BEGIN, so a later
            // restore checks the store and settles it.
            ResetPurchasingBeginFlag();
            m_purchaseStatus = PurchaseStatus.Cancelled;
        }
        else if (storekitPurchaseStatus == PurchaseProductRoutine.StoreKitPurchaseStatus.Failed)
        {
            m_purchaseStatus = PurchaseStatus.Failed;
        }
        else if (storekitPurchaseStatus == PurchaseProductRoutine.StoreKitPurchaseStatus.Pending)
        {
            m_purchaseStatus = PurchaseStatus.Pending;
        }
        else if (storekitPurchaseStatus == PurchaseProductRoutine.StoreKitPurchaseStatus.Success)
        {
            // The reward is applied through the same path as restores. Success is reported only if
            // a reward was recorded; otherwise Pending leaves the transaction for a later restore.
            yield return m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyManager.GetInstance().ProcessPendingTransaction());
            if (CanFetchNewPurchasedProduct())
            {
                m_purchaseStatus = PurchaseStatus.Success;
            }
            else
            {
                m_purchaseStatus = PurchaseStatus.Pending;
            }
        }
        else
        {
            Debug.Assert(false, "Unexpected PurchaseProductRoutine status: " + storekitPurchaseStatus);
        }
    }

    public PurchaseStatus GetPurchaseStatus()
    {
        LOG.Info("GetPurchaseStatus");
        return m_purchaseStatus;
    }

    public bool IsPendingTransactionsExist()
    {
        // The null check covers calls made before the first login creates the queue.
        return m_pendingTransactions != null && m_pendingTransactions.Count > 0;
    }

    private IEnumerator RequestPendingTransactions()
    {
        LOG.Info("RequestPendingTransactions");

        RequestPendingTransactionsRoutine req = new RequestPendingTransactionsRoutine();
        yield return m_surrogateMonobehaviour.StartCoroutine(req.Run());

        // Cleared and refilled so the queue mirrors the store's latest answer.
        m_pendingTransactions.Clear();
        foreach (PurchaseTransaction transaction in req.GetResult())
        {
            m_pendingTransactions.Enqueue(transaction);
        }

        LOG.Info("There are " + m_pendingTransactions.Count + " pending StoreKit transactions.");
    }

    private void Init()
    {
        LOG.Info("Buy4MoneyManager Init");
        // Login also forgets binding availability, forcing a new check on the next store opening.
        m_isSKBindingInitialized = false;
        Reset();
    }

    private void Reset()
    {
        LOG.Info("Buy4MoneyManager Reset");
        m_pendingTransactions = new Queue<PurchaseTransaction>();
        m_processingTransaction = null;
        m_purchasedProduct = null;
        m_purchaseStatus = PurchaseStatus.Unknown;
        m_productDescriptions = new List<PurchaseDescription>();
    }

    private void SetPurchasingBeginFlag()
    {
        LOG.Info("SetPurchasingBeginFlag");
        Debug.Assert(!PlayerPrefs.HasKey(_purchasingFlag) || (PURCHASING_STATE)PlayerPrefs.GetInt(_purchasingFlag) != PURCHASING_STATE.BEGIN);
        // Save writes the change to storage immediately rather than leaving it in memory until
        // shutdown.
        PlayerPrefs.SetInt(_purchasingFlag, (int)PURCHASING_STATE.BEGIN);
        PlayerPrefs.Save();
    }

    private void ResetPurchasingBeginFlag()
    {
        LOG.Info("ResetPurchasingBeginFlag");
        Debug.Assert(PlayerPrefs.HasKey(_purchasingFlag) && (PURCHASING_STATE)PlayerPrefs.GetInt(_purchasingFlag) == PURCHASING_STATE.BEGIN);
        // Settles the flag. The assert expects BEGIN, so each call must pair with an earlier
        // SetPurchasingBeginFlag.
        PlayerPrefs.SetInt(_purchasingFlag, (int)PURCHASING_STATE.FINISHED);
        PlayerPrefs.Save();
    }
}
