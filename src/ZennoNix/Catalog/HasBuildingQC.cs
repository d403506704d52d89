/*
 * Building quest condition that resolves the linked building from the building manager and keeps
 * the required count.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class HasBuildingQC : BaseQCWithCustomObjectAndNumber<XMLModel.HasBuildingQC, Building>
    {
        /// <summary>
        /// The resolver reads BuildingLink.id, so it needs the link whose absence the preceding
        /// predicate reports.
        /// </summary>
        public HasBuildingQC(XMLModel.HasBuildingQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id,
            qc => (qc.BuildingLink == null), qc => CatalogManager.Shared.BuildingManager.GetBuilding(qc.BuildingLink.id),
            qc => qc.Count)
        {
        }
    }

}
