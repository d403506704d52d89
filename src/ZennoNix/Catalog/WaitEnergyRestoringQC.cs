/*
 * Adapts the shared SpecificQC XML model to BaseQCWithoutParams, passing only selectors for the
 * money value, description and id.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class WaitEnergyRestoringQC : BaseQCWithoutParams<ZennoNix.Catalog.XMLModel.SpecificQC>
    {
        public WaitEnergyRestoringQC(ZennoNix.Catalog.XMLModel.SpecificQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id) {}
    }
}
