/*
 * Runs the user-facing purchase flow for one shop. Coroutines run on a surrogate MonoBehaviour,
 * store work goes to the Buy4MoneyManager singleton, and screens go to the GUI director. A click
 * checks connectivity and the store binding, fetches descriptions of enabled catalog products and
 * opens the store. Choosing a product starts a purchase, and its status picks the success,
 * pending, failed or cancelled handling. m_isUserPurchasing marks an active flow: a click or a
 * pending-transaction restore sets it, and OnShowStoreEnd or the end of the restore clears it.
 * SetGUIDirector must run before any flow, because every path uses the director.
 */
using UnityEngine;
using System.Collections;
using ZennoNix;
using ZennoNix.StoreKit;
using ZennoNix.Catalog;
using IxleNor;
using Debug = IxleNor.Debug;

public class Buy4MoneyLogicHelper
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(Buy4MoneyLogicHelper));
    
    /// <summary>
    /// Assigned once through SetGUIDirector and null until then.
    /// </summary>
    private Buy4MoneyGUIDirector m_guiDirector;
    private string m_id;
    /// <summary>
    /// True from the start of a click flow until OnShowStoreEnd, or for the length of
    /// RestorePendingTransaction. While it is true, ShouldProceedPendingTransaction and
    /// CanFetchNewPurchasedProduct both return false.
    /// </summary>
    private bool m_isUserPurchasing;
    /// <summary>
    /// Coroutine host, needed because this class is not a MonoBehaviour. Reset destroys it.
    /// </summary>
    private SurrogateMonobehaviour m_surrogateMonobehaviour;
    /// <summary>
    /// Seconds RestorePendingTransaction waits before clearing m_isUserPurchasing when the store
    /// binding is unavailable.
    /// </summary>
    private int m_restoreTransactionRepeatTimeout;

    /// <summary>
    /// Raised each time a click flow ends, whether the store was used or a message was shown in its
    /// place.
    /// </summary>
    public event System.Action ShopShownEvent;

    public Buy4MoneyLogicHelper(string id)
    {
        m_id = id;
        LOG.InfoFormat("Buy4MoneyLogicHelper started: {0}, m_isUserPurchasing: {1}, ShouldProceedPendingTransaction: {2}",
                       m_id, m_isUserPurchasing, Buy4MoneyManager.GetInstance().ShouldProceedPendingTransaction());

        // Read once per instance, so a later change to the constant does not reach an existing
        // helper.
        m_restoreTransactionRepeatTimeout = CatalogManager.Shared.ConstantsManager.GetIntConstant("const.restore_transaction_repeat_timeout");
        m_surrogateMonobehaviour = SurrogateMonobehaviour.GetSurrogateMonobehaviour();
    }

    public void SetGUIDirector(Buy4MoneyGUIDirector guiDirector)
    {
        // The director may be set only once and never to null.
        Debug.Assert(guiDirector != null && m_guiDirector == null);
        LOG.Debug("Buy4MoneyLogicHelper:SetGUIDirector: " + m_id);
        m_guiDirector = guiDirector;
    }

    public void Reset()
    {
        LOG.InfoFormat("Buy4MoneyLogicHelper Reset, m_isUserPurchasing: {0}, ShouldProceedPendingTransaction: {1}",
                       m_isUserPurchasing, Buy4MoneyManager.GetInstance().ShouldProceedPendingTransaction());
        // Only the coroutine host is destroyed; m_isUserPurchasing and the director keep their
        // values.
        m_surrogateMonobehaviour.DestroyInstance();
    }

    public void OnBuy4MoneyClicked()
    {
        // Starts the flow without waiting for it. A second click while one is running trips the
        // assert in Buy4MoneyRoutine.
        m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyRoutine());
    }

    private IEnumerator Buy4MoneyRoutine()
    {
        LOG.InfoFormat("OnBuy4MoneyClicked, m_isUserPurchasing = {0}", m_isUserPurchasing);
        Debug.Assert(!m_isUserPurchasing, "OnBuy4MoneyClicked can not be called while previous invokation is not completed");
        // Set before the first yield, so the query methods report busy for the whole flow,
        // including the wait for the binding.
        m_isUserPurchasing = true;

        if (UserSessionManager.GetInstance().IsInternetAvailable)
        {
            m_guiDirector.ShowThrobber(Localization.Translate("IDS_BUY4MONEY_STORE_OPENING_THROBBER"));

            // Binding initialization also refreshes the manager's pending-transaction queue. It
            // can persist the begin flag, which makes CanPurchaseNow return false below.
            yield return m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyManager.GetInstance().InitSKBinding());
            
            m_guiDirector.HideThrobber();
            if (Buy4MoneyManager.GetInstance().IsSKBindingInitialized())
            {
                // CanPurchaseNow is false while the persisted flag is BEGIN, a transaction is
                // being processed, or a reward is waiting to be fetched. In that case a processing
                // message replaces the store.
                if (Buy4MoneyManager.GetInstance().CanPurchaseNow())
                {
                    LOG.Info("OnBuy4MoneyClicked - ShowStore");
                    // The store stays open after this returns. m_isUserPurchasing stays true until
                    // a close or outcome callback calls OnShowStoreEnd.
                    yield return m_surrogateMonobehaviour.StartCoroutine(ShowStore());
                }
                else
                {
                    LOG.Error("OnBuy4MoneyClicked - ShowPurchaseProcessingMessage");
                    m_guiDirector.ShowPurchaseProcessingMessage();
                    OnShowStoreEnd();
                }
            }
            else
            {
                m_guiDirector.ShowPurchaseDisabledMessage();
                OnShowStoreEnd();
            }
        }
        else
        {
            m_guiDirector.ShowInternetOfflineMessage();
            OnShowStoreEnd();
        }
    }

    public bool ShouldProceedPendingTransaction()
    {
        // Callers use this to decide whether to start RestorePendingTransaction. It is true only
        // outside a user flow, when the persisted flag is BEGIN and nothing is processing or
        // waiting to be fetched.
        return !m_isUserPurchasing && Buy4MoneyManager.GetInstance().ShouldProceedPendingTransaction();
    }

    public bool CanFetchNewPurchasedProduct()
    {
        return !m_isUserPurchasing && Buy4MoneyManager.GetInstance().CanFetchNewPurchasedProduct();
    }

    public void ShowNewPurchasedProduct()
    {
        LOG.Info("ShowNewPurchasedProduct: " + m_id);

        // Fetching clears the manager's stored reward, so a second call before another purchase
        // passes null to the alert.
        Reward newPurchaedProduct = Buy4MoneyManager.GetInstance().FetchNewPurchasedProduct();
        m_guiDirector.ShowCompletedPurchaseAlert(newPurchaedProduct, screen =>
        {
            m_guiDirector.HideWindow(screen);
        });
    }

    /// <summary>
    /// Coroutine that applies a store transaction left unfinished, for example by a purchase
    /// interrupted earlier.
    /// </summary>
    public IEnumerator RestorePendingTransaction()
    {
        LOG.Info("RestorePendingTransaction");
        m_isUserPurchasing = true;
        m_guiDirector.ShowThrobber(Localization.Translate("IDS_BUY4MONEY_PENDING_TRANSACTIONS_CHECKING_THROBBER"));
        // Captured before the restore, because restoring refills the queue. The alert then appears
        // only if something was pending and no reward came out of it.
        bool showAlertIfFail = Buy4MoneyManager.GetInstance().IsPendingTransactionsExist();

        yield return m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyManager.GetInstance().RestoreTransaction());
            
        // A reward is left for the caller to show through ShowNewPurchasedProduct; only the
        // failure case is handled here.
        if (!CanFetchNewPurchasedProduct())
        {
            if (showAlertIfFail)
            {
                m_guiDirector.ShowPendingTransactionMessage();
            }
        }

        m_guiDirector.HideThrobber();
        // When the store binding is unavailable, the wait keeps m_isUserPurchasing true for the
        // timeout, so ShouldProceedPendingTransaction stays false. With a constant of 30 the
        // restore cannot be retried for 30 seconds.
        if (!Buy4MoneyManager.GetInstance().IsSKBindingInitialized())
        {
            yield return new WaitForSeconds(m_restoreTransactionRepeatTimeout);
        }

        m_isUserPurchasing = false;
    }

    private IEnumerator ShowStore()
    {
        bool expectedPurchasing = true;
        // The store may open only from within a click flow.
        Debug.Assert(m_isUserPurchasing == expectedPurchasing, "ShowStore is called unexpectedly");
        LOG.InfoFormat("ShowStore starts, isUserPurchasing = {0}", m_isUserPurchasing);

        m_guiDirector.ShowThrobber(Localization.Translate("IDS_BUY4MONEY_STORE_OPENING_THROBBER"));

        // Only products enabled in the catalog are requested from the store.
        PurchaseProduct[] products = System.Array.FindAll(CatalogManager.Shared.PurchaseProductsManager.GetAllProducts(), 
            product => product.XmlModel.Enabled);
        yield return m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyManager.GetInstance().RequestProductDescriptions(products));
        // If the request timed out, the manager keeps its previous list. The store then shows
        // descriptions from an earlier opening, or none.
        PurchaseDescription[] productDescriptions = Buy4MoneyManager.GetInstance().GetProductDescriptions();

        m_guiDirector.HideThrobber();

        m_guiDirector.ShowStore(
            productDescriptions, 
            (PurchaseDescription productDescription, iGUI.IDialog screen) =>
            {
                // Started without waiting; ShowStore has already returned by the time a product is
                // selected.
                m_surrogateMonobehaviour.StartCoroutine(OnProductSelectedToPurchase(productDescription, screen));
            },
            OnFreeOfferForWatchingVideoClicked,
            OnCloseStoreScreen
        );

        // The store is shown even when empty, with the invalid-items message on top of it.
        if (productDescriptions == null || productDescriptions.Length == 0)
        {
            m_guiDirector.ShowInvalidItemsMessage();
        }
    }

    private IEnumerator OnProductSelectedToPurchase(PurchaseDescription productDescription, iGUI.IDialog screen)
    {
        LOG.Info("Product has been selected to purchase: " + productDescription.ProductId);
        m_guiDirector.ShowThrobber();

        yield return m_surrogateMonobehaviour.StartCoroutine(Buy4MoneyManager.GetInstance().PurchaseProduct(productDescription));

        // The manager sets this status during the awaited PurchaseProduct.
        switch (Buy4MoneyManager.GetInstance().GetPurchaseStatus())
        {
            case Buy4MoneyManager.PurchaseStatus.Success:
                OnPurchaseSuccess(productDescription, screen);
                break;
            case Buy4MoneyManager.PurchaseStatus.Cancelled:
                LOG.InfoFormat("PurchaseProduct: {0} cancelled", productDescription.ProductId);
                // The store stays open and the flow stays active, so the user can pick again or
                // close.
                m_guiDirector.HideThrobber();
                break;
            case Buy4MoneyManager.PurchaseStatus.Pending:
                OnPurchasePending(screen);
                break;
            case Buy4MoneyManager.PurchaseStatus.Failed:
                OnPurchaseFailed(productDescription, screen);
                break;
            case Buy4MoneyManager.PurchaseStatus.Unknown:
                // Unknown is the value PurchaseProduct sets before it starts, so reaching this
                // case means no outcome was recorded.
                Debug.Assert(false, "Unexpected status of PurchaseProduct: " + Buy4MoneyManager.GetInstance().GetPurchaseStatus());
                break;
        }
    }

    private void OnPurchaseSuccess(PurchaseDescription productDescription, iGUI.IDialog screen)
    {
        bool expectedPurchasing = true;
        LOG.InfoFormat("PurchaseProduct: {0} succeded", productDescription.ProductId);
        Debug.Assert(m_isUserPurchasing == expectedPurchasing);

        // The store screen closes before the reward alert shows, and the flow ends at the same
        // time.
        m_guiDirector.HideWindow(screen);
        m_guiDirector.HideThrobber();

        ShowNewPurchasedProduct();
        OnShowStoreEnd();
    }

    /// <summary>
    /// The store closes with a pending notice. The transaction is left for a later restore.
    /// </summary>
    private void OnPurchasePending(iGUI.IDialog screen)
    {
        bool expectedPurchasing = true;
        LOG.InfoFormat("OnPurchasePending");
        Debug.Assert(m_isUserPurchasing == expectedPurchasing);

        m_guiDirector.HideWindow(screen);
        m_guiDirector.HideThrobber();

        m_guiDirector.ShowPendingTransactionMessage();
        OnShowStoreEnd();
    }

    /// <summary>
    /// The flow ends only when the failure alert is closed, so m_isUserPurchasing stays true while
    /// the alert is up.
    /// </summary>
    private void OnPurchaseFailed(PurchaseDescription productDescription, iGUI.IDialog screen)
    {
        LOG.WarnFormat("PurchaseProduct: {0} failed", productDescription.ProductId);

        m_guiDirector.HideThrobber();
        m_guiDirector.HideWindow(screen);

        m_guiDirector.ShowFailedPurchaseAlert(productDescription, alertScreen =>
        {
            bool expectedPurchasing = true;
            m_guiDirector.HidePopup(alertScreen);

            Debug.Assert(m_isUserPurchasing == expectedPurchasing);

            LOG.Info("Failed purchase dialog has been closed");
            OnShowStoreEnd();
            
        });
    }

    private void OnCloseStoreScreen(iGUI.IDialog screen)
    {
        m_guiDirector.HideWindow(screen);
        OnShowStoreEnd();
        LOG.Info("Store dialog has been closed");
    }

    private void OnShowStoreEnd()
    {
        // Cleared before the event is raised, so handlers see the query methods unblocked.
        m_isUserPurchasing = false;

        if (ShopShownEvent != null)
        {
            ShopShownEvent();
        }
        
        LOG.Info("Store dialog has been ended");
    }

    /// <summary>
    /// Reached from the open store. The flow flag is not touched, so the store stays active.
    /// </summary>
    private void OnFreeOfferForWatchingVideoClicked()
    {
        LOG.Info("OnFreeOfferForWatchingVideoClicked");

        if (UserSessionManager.GetInstance().IsInternetAvailable)
        {
            AdMediator.showVideo();

            // The profile is credited right after showVideo is called, and the same amount is
            // reported to the game events manager.
            UserProfileManager.GetInstance().Resource.ChangeMoney(3);
            GameEventsManager.SharedInstance.OnAdVideoWasViewed(3);
        }
        else
        {
            m_guiDirector.ShowInternetOfflineMessage();
        }
    }
}
