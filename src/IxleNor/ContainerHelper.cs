using System.Collections.Generic;
using System.Linq;

namespace IxleNor
{
	public static class ContainerHelper
	{
		/// <summary>
		/// A new list holding the items; an empty list for null.
		/// </summary>
		public static List<T> CreateList<T>(IEnumerable<T> items)
		{
			return items == null ? new List<T>() : new List<T>(items);
		}

		/// <summary>
		/// A random item, or the default when there is none.
		/// </summary>
		public static T RandomOrDefault<T>(this IEnumerable<T> items)
		{
			List<T> list = items.ToList();
			return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// "[a, b, c]" of the items' texts, for logs.
		/// </summary>
		public static string ElementsToString<T>(this IEnumerable<T> items)
		{
			return items == null ? "null" : "[" + string.Join(", ", items.Select(item => item == null ? "null" : item.ToString())) + "]";
		}

		public static void AddRange<T>(List<T> list, IEnumerable<T> items)
		{
			if (items != null)
			{
				list.AddRange(items);
			}
		}
	}
}
