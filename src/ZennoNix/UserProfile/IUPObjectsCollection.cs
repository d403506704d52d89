using System;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// What the JSON converter needs of any UPObjectsCollection.
	/// </summary>
	public interface IUPObjectsCollection
	{
		Type ElementType { get; }
		System.Collections.IEnumerable Items { get; }
		void Add(object obj);
	}
}
