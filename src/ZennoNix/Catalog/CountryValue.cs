/*
 * Wraps the catalog's country and sex entries. Countries are kept as a list in catalog order for
 * enumeration, and sexes are kept in a map that is looked up by id. Each wrapper keeps its XML
 * entry and reports its id from ToString.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A country, matched against the profile's country text by Name.</summary>
	public class CountryValue {
		public CountryValue(XMLModel.NamedCatalogEntry xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.NamedCatalogEntry XmlModel { get; private set; }

		public string Name { get { return XmlModel.Name; } }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class CountriesManager {
		private readonly List<CountryValue> m_countries;

		public CountriesManager(XMLModel.Catalog catalog) {
			// A missing countries section yields an empty list rather than null, so
			// GetAllCountries then returns an empty array.
			m_countries = (catalog.CountriesCatalog ?? new XMLModel.NamedCatalogEntry[0]).Select(item => new CountryValue(item)).ToList();
		}

		public CountryValue[] GetAllCountries() {
			// ToArray hands out a new array, so callers cannot add countries to the manager's list
			// or remove them from it.
			return m_countries.ToArray();
		}
	}

	/// <summary>A sex ("sex.*") the statistics and global tournaments group players by.</summary>
	public class SexValue {
		public SexValue(XMLModel.NamedCatalogEntry xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.NamedCatalogEntry XmlModel { get; private set; }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class SexesManager {
		private readonly Dictionary<string, SexValue> m_sexes;

		public SexesManager(XMLModel.Catalog catalog) {
			// Duplicate ids in the sexes section make ToDictionary throw ArgumentException during
			// construction.
			m_sexes = (catalog.SexesCatalog ?? new XMLModel.NamedCatalogEntry[0]).ToDictionary(item => item.id, item => new SexValue(item));
		}

		public SexValue GetSex(string id) {
			IxleNor.Debug.Assert(m_sexes.ContainsKey(id), "Collection of [SexValue] must contain requested object with ID: '" + id + "'");
			return m_sexes[id];
		}
	}
}
