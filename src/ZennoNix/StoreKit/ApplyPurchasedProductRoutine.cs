/*
 * Applies a bought product to the player's profile on the server and checks the result, retrying
 * until it succeeds, the connection is lost or time runs out. Each pass records the local money
 * and runs AddPurchasedProductRoutine. If that succeeds, it runs GetProfileFromServerRoutine and
 * accepts only when the server money equals the recorded value plus the product's money. Other
 * outcomes call DecreaseMoney to roll back the local addition before the next pass. Nested
 * routines run as coroutines on the supplied MonoBehaviour, and GetResult and IsTimeout are read
 * after Run ends.
 */
using System.Collections;
using UnityEngine;
using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
    public class ApplyPurchasedProductRoutine : BaseComplexRoutineWithResult<ApplyPurchasedProductRoutine.ApplyPurchasedProductStatus>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ApplyPurchasedProductRoutine));

        public enum ApplyPurchasedProductStatus
        {
            Unknown,
            Success,
            Failed,
        }

        public ApplyPurchasedProductRoutine(MonoBehaviour surrogateMonobehaviour, Reward product, string productLabel, float timeout)
            : base(surrogateMonobehaviour)
        {
            m_product = product;
            m_productLabel = productLabel;
            m_result = ApplyPurchasedProductStatus.Unknown;
            m_timeout = timeout;
            // Run resets both values again, so the routine can be run more than once.
            IsTimeout = false;
        }

        private ApplyPurchasedProductStatus m_result;
        private Reward m_product;
        private string m_productLabel;
        private float m_timeout;
        public bool IsTimeout { get; private set; }

        public override IEnumerator Run()
        {
            LOG.Info("ApplyPurchasedProductRoutine");
            IsTimeout = false;
            m_result = ApplyPurchasedProductStatus.Unknown;

            float startTime = Time.time;
            // The body runs at least once, even with a zero timeout. The timeout is checked only
            // between passes, so a pass waiting on the server can run past it.
            do
            {
                int initialShinersCount = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Money;
                AddPurchasedProductRoutine addPurchasedProductRoutine = new AddPurchasedProductRoutine(m_product, m_productLabel);
                // Created before the add request, so its status stays Unknown, and matches none of
                // the checks below, when the add step does not succeed.
                GetProfileFromServerRoutine getProfileFromServerRoutine = new GetProfileFromServerRoutine();
                yield return m_surrogateMonobehaviour.StartCoroutine(addPurchasedProductRoutine.Run());
                if (addPurchasedProductRoutine.GetResult() == AddPurchasedProductRoutine.AddPurchasedProductStatus.Success)
                {
                    yield return m_surrogateMonobehaviour.StartCoroutine(getProfileFromServerRoutine.Run());
                    if (getProfileFromServerRoutine.GetResult() == GetProfileFromServerRoutine.GetProfileFromServerStatus.Success)
                    {
                        // Example: with 100 money recorded and a product worth 50, only a server
                        // total of 150 counts as success; any other total rolls back and retries.
                        if (initialShinersCount + m_product.XmlModel.Money == getProfileFromServerRoutine.GetResultProfile().Profile.Money)
                        {
                            LOG.Info("ApplyPurchasedProductRoutine success");
                            m_result = ApplyPurchasedProductStatus.Success;
                        }
                        else
                        {
                            LOG.Error("ApplyPurchasedProductRoutine error, money amount is different and request will be repeated.");
                            DecreaseMoney(initialShinersCount);
                        }
                    }
                    else if (getProfileFromServerRoutine.GetResult() == GetProfileFromServerRoutine.GetProfileFromServerStatus.Unknown)
                    {
                        IxleNor.Debug.Assert(false, "Unexpected GetProfileFromServerRoutine status: " + getProfileFromServerRoutine.GetResult());
                    }
                }

                // A lost connection on either request ends the loop at once with Failed, while the
                // plain Failed statuses below only roll back and let the loop try again.
                if (addPurchasedProductRoutine.GetResult() == AddPurchasedProductRoutine.AddPurchasedProductStatus.LostConnection
                    || getProfileFromServerRoutine.GetResult() == GetProfileFromServerRoutine.GetProfileFromServerStatus.LostConnection)
                {
                    LOG.Warn("ApplyPurchasedProductRoutine error, lost connection during applying money");
                    DecreaseMoney(initialShinersCount);
                    m_result = ApplyPurchasedProductStatus.Failed;
                }
                if (addPurchasedProductRoutine.GetResult() == AddPurchasedProductRoutine.AddPurchasedProductStatus.Failed
                    || getProfileFromServerRoutine.GetResult() == GetProfileFromServerRoutine.GetProfileFromServerStatus.Failed)
                {
                    LOG.Warn("ApplyPurchasedProductRoutine error, requests have been failed and will be repeated.");
                    DecreaseMoney(initialShinersCount);
                }
                if (addPurchasedProductRoutine.GetResult() == AddPurchasedProductRoutine.AddPurchasedProductStatus.Unknown)
                {
                    IxleNor.Debug.Assert(false, "Unexpected AddPurchasedProductRoutine status: " + addPurchasedProductRoutine.GetResult());
                }
            }
            while (Time.time - startTime < m_timeout && m_result == ApplyPurchasedProductStatus.Unknown);

            // Reached only when time ran out before any pass set a result, which is the only case
            // that sets IsTimeout.
            if (Time.time - startTime >= m_timeout && m_result == ApplyPurchasedProductStatus.Unknown)
            {
                LOG.Warn("ApplyPurchasedProductRoutine error, timeout");
                m_result = ApplyPurchasedProductStatus.Failed;
                IsTimeout = true;
            }
        }

        /// <summary>
        /// Rolls back only when local money is still exactly the recorded value plus the product's
        /// money (for example, recorded 100, product 50, local 150). If the money changed in any
        /// other way, it only logs.
        /// </summary>
        private void DecreaseMoney(int initialShinersCount)
        {
            // Do not use routines or make asynchronous requests. Because when we back to money decreasing we must be sure our profile in a consistent state.
            if (initialShinersCount != GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Money - m_product.XmlModel.Money)
            {
                // Do not make any recovering activities here. Use the diagnostics tool to find bugs instead.
                LOG.Error("initialShinersCount has been changed during processing purchasing transaction. it means a logic error.");
            }
            else
            {
                GameObjectGameSingleton<UserProfileManager>.GetInstance().RemovePurchasedProduct(m_product);
            }
        }

        #region BaseRoutine implementation

        public override ApplyPurchasedProductStatus GetResult()
        {
            return m_result;
        }

        #endregion BaseRoutine implementation
    }
}
