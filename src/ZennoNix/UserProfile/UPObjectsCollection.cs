using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An ordered list of profile objects (or of catalog objects, stored by id) found by identifier.
	/// Objects returns a copy, so callers may change the collection while looping over it.
	/// </summary>
	[JsonConverter(typeof(UPObjectsCollectionConverter))]
	public class UPObjectsCollection<T> : IUPObjectsCollection where T : class
	{
		private readonly List<T> m_objects = new List<T>();

		public T[] Objects { get { return m_objects.ToArray(); } }

		public int Count { get { return m_objects.Count; } }

		public void AddObject(T obj)
		{
			m_objects.Add(obj);
		}

		public void RemoveObject(T obj)
		{
			m_objects.Remove(obj);
		}

		public void RemoveObjectByIdentifier(string id)
		{
			m_objects.RemoveAll(x => id.Equals(UPCatalogRefs.IdOf(x)));
		}

		public T GetObjectByIdentifier(string id)
		{
			return m_objects.Find(x => id.Equals(UPCatalogRefs.IdOf(x)));
		}

		public bool IsObjectExists(string id)
		{
			return GetObjectByIdentifier(id) != null;
		}

		public void Clear()
		{
			m_objects.Clear();
		}

		Type IUPObjectsCollection.ElementType { get { return typeof(T); } }

		System.Collections.IEnumerable IUPObjectsCollection.Items { get { return m_objects; } }

		void IUPObjectsCollection.Add(object obj)
		{
			if (obj != null)
			{
				m_objects.Add((T)obj);
			}
		}
	}
}
