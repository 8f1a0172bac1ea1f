using System;

namespace BxMobileLMSDataSets
{
    public partial class BxMobileLMSDataSet
    {
        /// <summary>
        /// Document types: SAP object type numbers where a member names an SAP object. The pseudo
        /// types of production (issue, receipt, by-product receipt, work order) take numbers of their
        /// own. A member under several names keeps one value.
        /// </summary>
        public enum VVDocumentTypeEnum
        {
            ist_None = -1,
            itARInvoice = 13,
            itARCreditMemo = 14,
            itDeliveryNote = 15,
            itReturns = 16,
            ist_SalesOrder = 17,
            itAPInvoice = 18,
            itAPCreditNote = 19,
            itGoodsReceiptPO = 20,
            itGoodsReturnPO = 21,
            ist_PurchaseOrder = 22,
            itSalesQuotation = 23,
            itGoodsReceipt = 59,
            itGoodsIssue = 60,
            itInventoryTransfer = 67,
            itPickList = 156,
            itAPCorrectionInvoice = 163,
            itAPCorrectionInvoiceReversal = 164,
            itARCorrectionInvoice = 165,
            itARCorrectionInvoiceReversal = 166,
            ist_ProductionOrder = 202,
            itReceiptFromProduction = 1059,
            itIssueForProduction = 1060,
            itWorkOrder = 1202,
            itByProductReceipt = 2059,
            ist_StockTransferRequest = 1250000001,

            PurchaseOrder = ist_PurchaseOrder,
            Orders = ist_SalesOrder,
            vvdtSALES_ORDERS = ist_SalesOrder,
            Invoices = itARInvoice,
            vvdtARINVOICE = itARInvoice,
            DeliveryNotes = itDeliveryNote,
            ProductionOrders = ist_ProductionOrder,
            ProductionOrder = ist_ProductionOrder,
            ProductionIssue = itIssueForProduction,
            InventoryTransferRequest = ist_StockTransferRequest,
            vvdtINVENTORYTRANSFERREQUESTS = ist_StockTransferRequest,
            StockTransfers = itInventoryTransfer
        }

        public static class VVDocumentType
        {
            public static int ToInt(VVDocumentTypeEnum value)
            {
                return (int)value;
            }

            public static VVDocumentTypeEnum ToEnum(int value)
            {
                return (VVDocumentTypeEnum)value;
            }
        }

        /// <summary>Mobile transaction states; open means not prepared or pending.</summary>
        public enum VVTransactionStatusEnum
        {
            tsNotPrepared = 0,
            tsPending = 1,
            tsConverted = 2,
            tsCancelled = 3,
            K = 4,
            L = 5,
            B = 6,

            vvtsNew = tsNotPrepared,
            Pending = tsPending
        }

        public static class VVTransactionStatus
        {
            public static int ToInt(VVTransactionStatusEnum value)
            {
                return (int)value;
            }
        }

        /// <summary>Document status as SAP stores it: O open, C closed.</summary>
        public enum VVDocumentStatusEnum
        {
            dsOpen,
            dsClosed
        }

        public static class VVDocumentStatus
        {
            public static string ToString(VVDocumentStatusEnum value)
            {
                return value == VVDocumentStatusEnum.dsClosed ? "C" : "O";
            }

            public static VVDocumentStatusEnum ToEnum(string value)
            {
                return value == "C" ? VVDocumentStatusEnum.dsClosed : VVDocumentStatusEnum.dsOpen;
            }
        }

        /// <summary>How an item is issued first: by serial and batch numbers (0) or by base quantity (1).</summary>
        public enum VVItemPrimaryIssueTypeEnum
        {
            SerialAndBatchNumbers = 0,
            BaseItemQty = 1
        }

        /// <summary>Whether serials and batches of an item are managed on every transaction.</summary>
        public enum VVManageMethodEnum
        {
            No,
            Yes
        }

        public static class VVManageMethod
        {
            public static string ToString(VVManageMethodEnum value)
            {
                return value == VVManageMethodEnum.Yes ? "Y" : "N";
            }
        }

        /// <summary>The base object of a pick list line, as its SAP object type.</summary>
        public enum VVPickListBaseObjectTypeEnum
        {
            Invoices = 13,
            SaleOrders = 17,
            ProductionOrder = 202,
            InventoryTransferRequest = 1250000001
        }

        public static class VVPickListBaseObjectType
        {
            public static int ToInt(VVPickListBaseObjectTypeEnum value)
            {
                return (int)value;
            }

            public static VVPickListBaseObjectTypeEnum ToEnum(int value)
            {
                return (VVPickListBaseObjectTypeEnum)value;
            }
        }

        /// <summary>Pick list line status as SAP stores it: R released, P partially picked, Y picked, C closed.</summary>
        public enum VVPickStatusEnum
        {
            vvpsReleased,
            vvpsPartiallyPicked,
            vvpsPicked,
            vvpsClosed
        }

        public static class VVPickStatus
        {
            private const string Codes = "RPYC";

            public static string ToString(VVPickStatusEnum value)
            {
                return Codes[(int)value].ToString();
            }

            public static VVPickStatusEnum ToEnum(string value)
            {
                return (VVPickStatusEnum)Math.Max(0, Codes.IndexOf(value ?? "R", StringComparison.Ordinal));
            }
        }

        /// <summary>Business partner types as SAP stores them: C customer, S supplier, L lead.</summary>
        public enum VVCardTypesEnum
        {
            Customer,
            Supplier,
            Lead
        }

        public static class VVCardTypes
        {
            public static string ToString(VVCardTypesEnum value)
            {
                return value == VVCardTypesEnum.Supplier ? "S" : value == VVCardTypesEnum.Lead ? "L" : "C";
            }
        }
    }
}
