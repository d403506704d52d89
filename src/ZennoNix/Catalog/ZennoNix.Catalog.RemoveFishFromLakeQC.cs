/*
 * Wraps an XMLModel.RemoveFishFromLakeQC as a condition without parameters that may name a fish
 * species and a lake. Each link is resolved through a CatalogManager.Shared manager when the
 * condition is constructed.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class RemoveFishFromLakeQC : BaseQCWithoutParams<XMLModel.RemoveFishFromLakeQC>
    {
        public RemoveFishFromLakeQC(XMLModel.RemoveFishFromLakeQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id)
        {
            // Each link is optional, and a missing link leaves its property null.
            if (xmlModel.FishSpeciesLink != null)
            {
                this.FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(xmlModel.FishSpeciesLink.id);
            }
            if (xmlModel.LakeLink != null)
            {
                this.Lake = CatalogManager.Shared.PlayerSiteManager.GetLake(xmlModel.LakeLink.id);
            }
        }

        public Lake Lake { get; private set; }

        public FishSpecies FishSpecies { get; private set; }

        /// <summary>
        /// A null Lake or FishSpecies prints as "Any Lake" or "Any FishSpecies"; with neither set,
        /// the text ends ": Any Lake/Any FishSpecies".
        /// </summary>
        public override string ToString() => 
            (base.GetType().Name + ": " + ((this.Lake == null) ? "Any Lake" : this.Lake.XmlModel.Name) + "/" + ((this.FishSpecies == null) ? "Any FishSpecies" : this.FishSpecies.XmlModel.Name));
    }
}
