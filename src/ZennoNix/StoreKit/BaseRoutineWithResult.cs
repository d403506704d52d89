/*
 * Base for routines whose typed outcome GetResult reports after Run.
 */
using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
    public abstract class BaseRoutineWithResult<T> : BaseRoutine
    {
        public abstract T GetResult();
    }
}
