/*
 * Typed layer over CatalogObjectReferenceBase. The sealed object-based overrides forward to typed
 * virtual methods, and those methods throw NotImplementedException until a subclass overrides
 * them.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class CatalogObjectReference<T> : CatalogObjectReferenceBase where T : class
{
    public sealed override object GetObject()
    {
        return GetObjectTyped();
    }

    public sealed override object[] GetAllObjects()
    {
        return GetAllObjectsTyped().Cast<object>().ToArray();
    }

    public sealed override void SetReference(object obj)
    {
        // The as cast turns an object of the wrong type into null, so SetReferenceTyped receives
        // null rather than an exception from this cast.
        SetReferenceTyped(obj as T);
    }

    public virtual T GetObjectTyped()
    {
        throw new NotImplementedException();
    }

    public virtual T[] GetAllObjectsTyped()
    {
        throw new NotImplementedException();
    }

    public virtual void SetReferenceTyped(T obj)
    {
        throw new NotImplementedException();
    }
}
