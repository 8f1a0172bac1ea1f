using BxMobileLMSBOImplementations;
using BxMobileLMSDataSets;

namespace BXMobileLMSData.Enums
{
    /// <summary>
    /// The document types with which the service asks for the mobile transaction entries of a
    /// document line: the values under which the 002 part records them (SAP object type numbers).
    /// </summary>
    public static class VVDocumentType
    {
        public enum VVDocumentTypeEnum
        {
            /// <summary>The base of a goods receipt PO transaction: the purchase order.</summary>
            GRPOTransaction = (int)BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder,

            /// <summary>The receipt of items against a purchase or A/P reserve invoice line: the goods receipt PO.</summary>
            Item = (int)BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceiptPO,

            /// <summary>The base of an external receipt: the A/P reserve invoice.</summary>
            APReserveInvoice = (int)BxMobileLMSDataSet.VVDocumentTypeEnum.itAPInvoice,

            /// <summary>The base of the production transactions: the production order.</summary>
            OPDN = (int)BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder,

            /// <summary>The receipt of a by-product.</summary>
            PurchaseReturnsOPRRreceipts = (int)BOMobileTransactionType.mttProductionReceipt,

            /// <summary>The return of components.</summary>
            PurchaseReturnsOPRRIssues = (int)BOMobileTransactionType.mttProductionReturn,

            /// <summary>The issue of components.</summary>
            IssuesOIGNIssues = (int)BOMobileTransactionType.mttProductionIssue
        }

        public static int ToInt(VVDocumentTypeEnum value)
        {
            return (int)value;
        }
    }
}
