/*
 * Wraps an XMLModel.NoBuildingQC as a condition on one Building, which is resolved from
 * BuildingLink's id through CatalogManager.Shared.BuildingManager.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class NoBuildingQC : BaseQCWithCustomObject<XMLModel.NoBuildingQC, Building>
    {
        public NoBuildingQC(XMLModel.NoBuildingQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.BuildingLink == null), qc => CatalogManager.Shared.BuildingManager.GetBuilding(qc.BuildingLink.id))
        {
        }
    }
}
