/*
 * Base for coroutine steps that callers drive through Run.
 */
using System.Collections;
using IxleNor;
using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
    public abstract class BaseRoutine
    {
        public abstract IEnumerator Run();
    }
}
