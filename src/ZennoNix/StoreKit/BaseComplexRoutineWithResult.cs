/*
 * Base for routines that return a typed result and start nested coroutines on the MonoBehaviour
 * passed to the constructor.
 */
using UnityEngine;
using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
    public abstract class BaseComplexRoutineWithResult<T> : BaseRoutine
    {
        protected MonoBehaviour m_surrogateMonobehaviour;

        public abstract T GetResult();

        public BaseComplexRoutineWithResult(MonoBehaviour surrogateMonobehaviour)
        {
            m_surrogateMonobehaviour = surrogateMonobehaviour;
        }
    }
}
