/*
 * Adapts its XML model to BaseQCWithCustomObjectAndNumber, with a ClientType resolved by link id
 * through CatalogManager.Shared plus a count.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class ServeClientsQC : BaseQCWithCustomObjectAndNumber<ZennoNix.Catalog.XMLModel.ServeClientsQC, ClientType>
    {
        /// <summary>
        /// The fourth selector reports a missing ClientTypeLink; the fifth reads ClientTypeLink.id
        /// and so needs that link to be non-null.
        /// </summary>
        public ServeClientsQC(ZennoNix.Catalog.XMLModel.ServeClientsQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.ClientTypeLink == null,
                 qc => CatalogManager.Shared.ClientTypeManager.GetClientType(qc.ClientTypeLink.id),
                 qc => qc.Count) {}
    }
}
