/*
 * Requests store descriptions for a set of products and waits up to a timeout for the answer.
 * Descriptions that arrive after the timeout are dropped, so GetResult then returns an empty array
 * and IsTimeout is true.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoNix.Catalog;
using IxleNor;

namespace ZennoNix.StoreKit
{
    public class RequestProductDescriptionsRoutine : BaseRoutineWithResult<PurchaseDescription[]>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(RequestProductDescriptionsRoutine));
        public bool IsTimeout { get; private set; }

        public RequestProductDescriptionsRoutine(PurchaseProduct[] products, float timeout)
        {
            // The array is cloned, so later changes to the caller's array do not change which
            // products are requested.
            m_products = (PurchaseProduct[])products.Clone();
            m_result = new List<PurchaseDescription>();
            m_timeout = timeout;
            IsTimeout = false;
        }

        public override IEnumerator Run()
        {
            LOG.Info("RequestProductDescriptionsRoutine");
            bool answerReceived = false;
            IsTimeout = false;
            // Cleared so that a repeated Run does not return descriptions from an earlier run.
            m_result.Clear();

            StoreKitAndroid.Shared().RequestProductDescriptions(m_products, delegate(PurchaseDescription[] productDescriptions) {
                LOG.InfoFormat("RequestProductDescriptionsRoutine completed, count == {0}, IsTimeout == {1}", productDescriptions.Length, IsTimeout);
                // Once Run has flagged a timeout, a late answer is ignored and the result stays
                // empty.
                if (!IsTimeout)
                {
                    ContainerHelper.AddRange<PurchaseDescription>(m_result, productDescriptions);
                    answerReceived = true;
                }
            });

            float startTime = Time.time;
            while (!answerReceived && Time.time - startTime < m_timeout)
            {
                yield return null;
            }

            // For example, with a 10-second timeout, waiting 10 seconds or more without an answer
            // sets IsTimeout.
            if (Time.time - startTime >= m_timeout)
                IsTimeout = true;
        }

        List<PurchaseDescription> m_result;
        PurchaseProduct[] m_products;
        float m_timeout;

        #region BaseRoutine implementation

        public override PurchaseDescription[] GetResult()
        {
            return m_result.ToArray();
        }

        #endregion BaseRoutine implementation
    }
}
