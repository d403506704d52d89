/*
 * Base for references to catalog objects, holding an id and a display title for subclasses to
 * fill. Every virtual member throws NotImplementedException unless it is overridden.
 */
using System;

[System.Serializable]
public class CatalogObjectReferenceBase
{
    protected string m_id;
    protected string m_displayTitle;

    public string Id { get { return m_id; } }

    public virtual string GetDisplayTitle()
    {
        throw new NotImplementedException();
    }

    public virtual object GetObject()
    {
        throw new NotImplementedException();
    }

    public virtual object[] GetAllObjects()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// One SetReference overload takes a string id and the other an object;
    /// CatalogObjectReference&lt;T&gt; seals only the object overload.
    /// </summary>
    public virtual void SetReference(string id)
    {
        throw new NotImplementedException();
    }

    public virtual void SetReference(object obj)
    {
        throw new NotImplementedException();
    }

    public virtual bool IsValid()
    {
        throw new NotImplementedException();
    }
}
