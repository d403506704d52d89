/*
 * Quest conditions wrap their XML model behind IQuestCondition through converter delegates.
 * BaseQCWithoutParams stores the model with delegates for the money cost, description and id, and
 * calls them on each request. The generic subclasses add an optional linked object, a count
 * exposed through ICountableQuestCondition, or both. Each concrete condition only supplies lambdas
 * for its XML type. Links are resolved eagerly in constructors through CatalogManager.Shared, so
 * the referenced managers must be loaded first.
 */
using System;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class AcquireLargeStockOfFishQC : BaseQCWithCustomObjectAndNumber<XMLModel.AcquireLargeStockOfFishQC, FishSpecies> {
		/// <summary>
		/// The money cost is non-null only when CompleteForMoneySpecified is set; a missing
		/// FishSpeciesLink leaves Object null, while Count is always read.
		/// </summary>
		public AcquireLargeStockOfFishQC(XMLModel.AcquireLargeStockOfFishQC xmlModel)
			: base(xmlModel,
			       qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
			       qc => qc.Description,
			       qc => qc.id,
			       qc => qc.FishSpeciesLink == null,
			       qc => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(qc.FishSpeciesLink.id),
			       qc => qc.Count) {}
	}

	public class AddFishToLakeQC : BaseQCWithoutParams<XMLModel.AddFishToLakeQC> {
		public AddFishToLakeQC(XMLModel.AddFishToLakeQC xmlModel)
			: base(xmlModel,
			       qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
			       qc => qc.Description,
			       qc => qc.id) {
			// Both links are optional, and a null link means any lake or any species, as ToString
			// shows.
			if (xmlModel.FishSpeciesLink != null) {
				FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(xmlModel.FishSpeciesLink.id);
			}

			if (xmlModel.LakeLink != null) {
				// GetLake asserts that the id exists, so the lakes must already be loaded in
				// PlayerSiteManager.
				Lake = CatalogManager.Shared.PlayerSiteManager.GetLake(xmlModel.LakeLink.id);
			}
		}

		public Lake Lake { get; private set; }

		public FishSpecies FishSpecies { get; private set; }

		public override string ToString() {
			return base.ToString() + ": " + (Lake == null ? "Any Lake" : Lake.XmlModel.Name) + "/" + (FishSpecies == null ? "Any FishSpecies" : FishSpecies.XmlModel.Name); 
		}
	}
	public class AskForHelpQC : BaseQCWithNumber<XMLModel.AskForHelpQC> {
		public AskForHelpQC(XMLModel.AskForHelpQC xmlModel)
			: base(xmlModel,
			       qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
			       qc => qc.Description,
			       qc => qc.id,
			       qc => qc.Count) {
		}
	}

	public class BaseQCWithCustomObject<TXmlModelClass, TCustomObjectType> : BaseQCWithoutParams<TXmlModelClass> {
		public BaseQCWithCustomObject(TXmlModelClass xmlModel,
		                              Func<TXmlModelClass, int?> completeForMoneyConverter,
		                              Func<TXmlModelClass, string> descriptionConverter,
		                              Func<TXmlModelClass, string> idConverter,
		                              Func<TXmlModelClass, bool> checkForNull,
		                              Func<TXmlModelClass, TCustomObjectType> converter)
			: base(xmlModel, completeForMoneyConverter, descriptionConverter, idConverter) {
			// checkForNull runs before the converter, so the converter can dereference the link
			// without its own guard; when it returns true, Object keeps
			// default(TCustomObjectType).
			if (!checkForNull(xmlModel)) {
				Object = converter(xmlModel);
			}
		}

		public TCustomObjectType Object { get; private set; }

		public override string ToString() {
			return base.ToString() + ": " + Object;
		}
	}

	public class BaseQCWithCustomObjectAndNumber<TXmlModelClass, TCustomObjectType> : BaseQCWithoutParams<TXmlModelClass>, ICountableQuestCondition {
		public BaseQCWithCustomObjectAndNumber(TXmlModelClass xmlModel,
		                                       Func<TXmlModelClass, int?> completeForMoneyConverter,
		                                       Func<TXmlModelClass, string> descriptionConverter,
		                                       Func<TXmlModelClass, string> idConverter,
		                                       Func<TXmlModelClass, bool> checkForNull,
		                                       Func<TXmlModelClass, TCustomObjectType> converterObject,
		                                       Func<TXmlModelClass, int> converterNumber)
			: base(xmlModel, completeForMoneyConverter, descriptionConverter, idConverter) {
			if (!checkForNull(xmlModel)) {
				Object = converterObject(xmlModel);
			}
			// Number is read whether or not the object link is present.
			Number = converterNumber(xmlModel);
		}

		public TCustomObjectType Object { get; private set; }

		public int Number { get; private set; }

		/// <summary>
		/// Returns the stored count, so counting code can use ICountableQuestCondition without
		/// knowing the concrete type.
		/// </summary>
		public int GetCount() {
			return Number;
		}

		public override string ToString() {
			return base.ToString() + ": " + Object + "/" + Number;
		}
	}

	public class BaseQCWithNumber<TXmlModelClass> : BaseQCWithoutParams<TXmlModelClass>, ICountableQuestCondition {
		public BaseQCWithNumber(TXmlModelClass xmlModel,
		                        Func<TXmlModelClass, int?> completeForMoneyConverter,
		                        Func<TXmlModelClass, string> descriptionConverter,
		                        Func<TXmlModelClass, string> idConverter,
		                        Func<TXmlModelClass, int> numberConverter)
			: base(xmlModel, completeForMoneyConverter, descriptionConverter, idConverter) {
			Number = numberConverter(xmlModel);
		}

		public int Number { get; private set; }

		/// <summary>
		/// Same contract as the object-and-number variant, for conditions that carry only a count.
		/// </summary>
		public int GetCount() {
			return Number;
		}

		public override string ToString() {
			return base.ToString() + ": " + Number;
		}
	}

	public class BaseQCWithoutParams<TXmlModelClass> : IQuestCondition {
		private readonly TXmlModelClass m_xmlModel;
		private readonly Func<TXmlModelClass, string> m_descriptionConverter;
		private readonly Func<TXmlModelClass, int?> m_completeForMoneyConverter;
		private readonly Func<TXmlModelClass, string> m_idConverter;

		public BaseQCWithoutParams(TXmlModelClass xmlModel,
		                           Func<TXmlModelClass, int?> completeForMoneyConverter,
		                           Func<TXmlModelClass, string> descriptionConverter,
		                           Func<TXmlModelClass, string> idConverter) {
			// Only the model and the delegates are kept, and each getter below calls its delegate
			// on every request instead of caching a value.
			m_completeForMoneyConverter = completeForMoneyConverter;
			m_descriptionConverter = descriptionConverter;
			m_idConverter = idConverter;
			m_xmlModel = xmlModel;
		}

		public int? GetCompleteForMoney() {
			return m_completeForMoneyConverter(m_xmlModel);
		}

		public string GetDescription() {
			return m_descriptionConverter(m_xmlModel);
		}

		public Asset GetPicture() {
			Asset assets = new Asset();
			assets.Path = "qwe";
			return assets;
		}
		
		public string GetID() {
			return m_idConverter(m_xmlModel);
		}

		public override string ToString() {
			// Returns the runtime class name, for example "BuildBuildingQC", and derived ToString
			// methods append their details after it.
			return GetType().Name;
		}
	}

	public class BuildBuildingQC : BaseQCWithCustomObjectAndNumber<XMLModel.BuildBuildingQC, Building> {
		public BuildBuildingQC(XMLModel.BuildBuildingQC xmlModel)
			: base(xmlModel,
			       qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
			       qc => qc.Description,
			       qc => qc.id,
			       qc => qc.BuildingLink == null,
			       qc => CatalogManager.Shared.BuildingManager.GetBuilding(qc.BuildingLink.id),
			       qc => qc.Count) 
		{
			// Copies the same xmlModel.id that GetID returns through its lambda.
			ID = xmlModel.id;
		}
		
		public string ID { get; private set; }
	}
}
