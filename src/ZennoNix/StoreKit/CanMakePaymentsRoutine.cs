/*
 * Asks StoreKitAndroid whether payments can be made, yields each frame until the callback arrives,
 * and then exposes the answer through GetResult.
 */
using System.Collections;

namespace ZennoNix.StoreKit
{
    public class CanMakePaymentsRoutine : BaseRoutineWithResult<bool>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(CanMakePaymentsRoutine));

        public CanMakePaymentsRoutine()
        {
        }

        public override IEnumerator Run()
        {
            LOG.Info("CanMakePaymentsRoutine");
            bool answerReceived = false;

            StoreKitAndroid.Shared().CanMakePayments(delegate(bool result) {
                LOG.InfoFormat("CanMakePaymentsRoutine completed, result == {0}", result);
                m_result = result;
                answerReceived = true;
            });

            // There is no timeout: Run ends only when the callback sets answerReceived, and
            // GetResult returns false before then.
            while (!answerReceived)
            {
                yield return null;
            }
        }

        private bool m_result;

        #region BaseRoutine implementation

        public override bool GetResult()
        {
            return m_result;
        }

        #endregion BaseRoutine implementation
    }
}
