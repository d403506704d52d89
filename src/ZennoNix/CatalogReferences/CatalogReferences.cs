/*
 * Stores a catalog object as a serializable string id and resolves it back on demand, so a
 * reference survives serialization and compares by id alone. The generic base leaves id extraction
 * and lookup to subclasses. LakeReference takes the id from the lake's XML model and looks it up
 * through the player site manager, returning null when the lake is absent. A null id stands for an
 * empty reference, which counts as valid and resolves to the type's default value.
 */
using System;
using ZennoNix;
using ZennoNix.Catalog;
using UnityEngine;

namespace ZennoNix.CatalogReferences
{

    [Serializable]
    public class CatalogReference<T>
    {
        public string id;

        public CatalogReference(string id)
        {
            this.id = id;
        }

        public CatalogReference(T instance)
        {
            if (instance == null)
            {
                this.id = null;
            }
            else
            {
                this.id = GetIdFromObject(instance);
            }
        }

        /// <summary>
        /// Subclasses override this and GetObjectFromCatalog. The base versions throw, so building
        /// from a non-null instance, or resolving a non-null id, fails on a type that does not
        /// override them.
        /// </summary>
        protected virtual string GetIdFromObject(T instance)
        {
            throw new System.NotImplementedException();
        }
        
        protected virtual T GetObjectFromCatalog (string id)
        {
        	throw new System.NotImplementedException();
		}

        public bool IsValid()
        {
            // A reference is valid if it is empty or if it resolves; a non-null id whose lookup
            // returns null is invalid.
            return id == null || GetObject() != null;
        }

        public virtual string GetTitle()
        {
            return id != null ? id : "NULL";
        }

        public T GetObject()
        {
            T result = default(T);
            if (id != null)
            {
                result = GetObjectFromCatalog(id);
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            CatalogReference<T> another = obj as CatalogReference<T>;
            // Equality uses only the id, so two references to the same id are equal however they
            // were built, and two null-id references are equal to each other.
            return another != null && another.id == this.id;
        }

        public override int GetHashCode()
        {
            return id != null ? id.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return string.Format("[CatalogReference: Title={0}, Type={1}", GetTitle(), GetType());
        }
    }

    [Serializable]
    public class LakeReference : CatalogReference<Lake>
    {
        public LakeReference(Lake lake) : base(lake)
        {
        }

        protected override string GetIdFromObject(Lake instance)
        {
            return instance.XmlModel.id;
        }

        protected override Lake GetObjectFromCatalog(string id)
        {
            if(!CatalogManager.Shared.PlayerSiteManager.ContainsLake(id)) {
                return null;
            }
            return CatalogManager.Shared.PlayerSiteManager.GetLake(id);
        }

        public override string GetTitle()
        {
            // Falls back to the base title for a null id or an unresolved lake, because GetObject
            // then returns null.
            Lake lake = GetObject();
            return lake != null ? lake.XmlModel.Name : base.GetTitle();
        }
    }
}
