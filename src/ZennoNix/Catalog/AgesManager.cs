/*
 * Builds an id-keyed lookup of AgeValue wrappers once, from the catalog's ages. ToDictionary
 * throws on duplicate ids. GetAge asserts that the id exists. GetAllAges returns a new array of
 * the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class AgesManager
	{
		#region Instance members
			private readonly XMLModel.Catalog m_catalog;
			private readonly Dictionary<string, AgeValue> m_agesMap;
		#endregion

		#region Constructors
			public AgesManager(XMLModel.Catalog catalog)
			{
				m_catalog = catalog;
				
				var ages     = IxleNor.ContainerHelper.CreateList(Array.ConvertAll(m_catalog.AgesCatalog.Age,
					item => new AgeValue(item)));
				m_agesMap    = ages.ToDictionary(item => item.XmlModel.id);
			}
		#endregion
		
		#region Selectors
			public AgeValue GetAge(string id)
			{
				IxleNor.Debug.Assert(m_agesMap.ContainsKey(id), "Collection of [AgeValue] must contain " +
				"requested object with ID: '" + id + "'");
				return m_agesMap[id];
			}
		
			public AgeValue[] GetAllAges()
			{
				return m_agesMap.Values.ToArray();
			}
		#endregion
	}
}
