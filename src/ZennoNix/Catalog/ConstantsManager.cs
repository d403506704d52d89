/*
 * Loads every catalog constant into a text map by id when constructed. GetStringConstant returns
 * the raw text, and GetIntConstant parses the result of that same lookup and its assertion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>Named values of the catalog ("const.*"), kept as text and parsed on request.</summary>
	public class ConstantsManager {
		private readonly Dictionary<string, string> m_constants;

		public ConstantsManager(XMLModel.Catalog catalog) {
			m_constants = (catalog.ConstantsCatalog ?? new XMLModel.ConstantsCatalogConstant[0]).ToDictionary(item => item.id, item => item.Value);
		}

		public string GetStringConstant(string id) {
			IxleNor.Debug.Assert(m_constants.ContainsKey(id), "Collection of [Constant] must contain requested object with ID: '" + id + "'");
			return m_constants[id];
		}

		public int GetIntConstant(string id) {
			// Parsing uses the invariant culture, so "1500" reads the same on any locale; text
			// that is not a whole number throws FormatException.
			return int.Parse(GetStringConstant(id), CultureInfo.InvariantCulture);
		}
	}
}
