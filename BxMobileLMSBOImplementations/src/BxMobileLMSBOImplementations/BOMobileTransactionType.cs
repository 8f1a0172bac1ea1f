using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// The document types of production transactions. Return components post as a goods receipt
    /// against the production order.
    /// </summary>
    public static class BOMobileTransactionType
    {
        public const VVDocumentTypeEnum mttProductionIssue = VVDocumentTypeEnum.itIssueForProduction;
        public const VVDocumentTypeEnum mttProductionReceipt = VVDocumentTypeEnum.itReceiptFromProduction;
        public const VVDocumentTypeEnum mttProductionReturn = VVDocumentTypeEnum.itGoodsReceipt;
    }
}
