/*
 * Adapts its XML model to BaseQCWithNumber by handing the base selectors for the money value,
 * description, id and count.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class SellLargeStockOfFishQC : BaseQCWithNumber<ZennoNix.Catalog.XMLModel.SellLargeStockOfFishQC>
    {
        /// <summary>
        /// The money selector returns null when CompleteForMoneySpecified is false, so
        /// CompleteForMoney is not read in that case.
        /// </summary>
        public SellLargeStockOfFishQC(ZennoNix.Catalog.XMLModel.SellLargeStockOfFishQC xmlModel) :
            base(xmlModel, qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description, qc => qc.id, qc => qc.Count) {}
    }
}
