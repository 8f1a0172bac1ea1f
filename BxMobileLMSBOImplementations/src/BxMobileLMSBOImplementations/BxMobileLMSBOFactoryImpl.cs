/*
 * Hands out business objects, one new instance per call, each built on the transaction passed in,
 * so whatever it returns works through that caller's transaction. The business objects also reach
 * one another through the static Me rather than by constructing each other. BoSalesOrdersImpl and
 * BoWarehouseItemsImpl ask it for the general object, BoSalesOrderLinesImpl for document lines,
 * and BoWarehouseItemsImpl for warehouses. Because every getter is virtual and Me can be set, a
 * subclass placed in Me changes what these internal lookups return as well as what outside callers
 * get. Nothing is cached between calls.
 */
using BxDALInterfaces;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Creates the business objects on a transaction. Inherit from it and replace <see cref="Me"/>
    /// to extend a business object.
    /// </summary>
    public class BxMobileLMSBOFactoryImpl
    {
        /// <summary>
        /// Static and shared by the whole process. Business objects read Me at the moment of each
        /// lookup instead of holding a factory, so a replacement takes effect for every later
        /// lookup. Set it before business objects are used, or earlier calls will have run on the
        /// old factory.
        /// </summary>
        public static BxMobileLMSBOFactoryImpl Me { get; set; } = new BxMobileLMSBOFactoryImpl();

        public virtual BoARInvoiceLinesImpl GetARInvoiceLines(BxIDALTransaction transaction)
        {
            return new BoARInvoiceLinesImpl(transaction);
        }

        public virtual BoARInvoicesImpl GetARInvoices(BxIDALTransaction transaction)
        {
            return new BoARInvoicesImpl(transaction);
        }

        public virtual BoBusinessPartnersImpl GetBusinessPartners(BxIDALTransaction transaction)
        {
            return new BoBusinessPartnersImpl(transaction);
        }

        public virtual BoBusinessPlacesImpl GetBusinessPlaces(BxIDALTransaction transaction)
        {
            return new BoBusinessPlacesImpl(transaction);
        }

        public virtual BoCreditNotesImpl GetCreditNotes(BxIDALTransaction transaction)
        {
            return new BoCreditNotesImpl(transaction);
        }

        public virtual BoDeliveriesImpl GetDeliveries(BxIDALTransaction transaction)
        {
            return new BoDeliveriesImpl(transaction);
        }

        public virtual BoDocumentDraftsImpl GetDocumentDrafts(BxIDALTransaction transaction)
        {
            return new BoDocumentDraftsImpl(transaction);
        }

        /// <summary>
        /// BoSalesOrderLinesImpl reads its lines through the object returned here, so overriding
        /// this method changes how sales order lines are queried.
        /// </summary>
        public virtual BoDocumentLinesImpl GetDocumentLines(BxIDALTransaction transaction)
        {
            return new BoDocumentLinesImpl(transaction);
        }

        /// <summary>
        /// The shown callers use the result for QueryDocumentsByDocEntries and for its
        /// SkipBranchInConditions flag. That flag decides whether BoWarehouseItemsImpl limits
        /// serial stock to the warehouses of a branch.
        /// </summary>
        public virtual BoGeneralImpl GetGeneral(BxIDALTransaction transaction)
        {
            return new BoGeneralImpl(transaction);
        }

        public virtual BoGoodsReceiptPOsImpl GetGoodsReceiptPOs(BxIDALTransaction transaction)
        {
            return new BoGoodsReceiptPOsImpl(transaction);
        }

        public virtual BoInventoryCountingDocumentsImpl GetInventoryCountingDocuments(BxIDALTransaction transaction)
        {
            return new BoInventoryCountingDocumentsImpl(transaction);
        }

        public virtual BoInventoryTransferRequestLinesImpl GetInventoryTransferRequestLines(BxIDALTransaction transaction)
        {
            return new BoInventoryTransferRequestLinesImpl(transaction);
        }

        public virtual BoInventoryTransferRequestsImpl GetInventoryTransferRequests(BxIDALTransaction transaction)
        {
            return new BoInventoryTransferRequestsImpl(transaction);
        }

        public virtual BoInventoryTransfersImpl GetInventoryTransfers(BxIDALTransaction transaction)
        {
            return new BoInventoryTransfersImpl(transaction);
        }

        public virtual BoIssueForProductionsImpl GetIssueForProductions(BxIDALTransaction transaction)
        {
            return new BoIssueForProductionsImpl(transaction);
        }

        public virtual BoItemsImpl GetItems(BxIDALTransaction transaction)
        {
            return new BoItemsImpl(transaction);
        }

        public virtual BoMobileTransactionsImpl GetMobileTransactions(BxIDALTransaction transaction)
        {
            return new BoMobileTransactionsImpl(transaction);
        }

        public virtual BoPickListLineSerBatBinsImpl GetPickListLineSerBatBins(BxIDALTransaction transaction)
        {
            return new BoPickListLineSerBatBinsImpl(transaction);
        }

        public virtual BoPickListLinesImpl GetPickListLines(BxIDALTransaction transaction)
        {
            return new BoPickListLinesImpl(transaction);
        }

        public virtual BoPickListsImpl GetPickLists(BxIDALTransaction transaction)
        {
            return new BoPickListsImpl(transaction);
        }

        /// <summary>
        /// The BoPrintersImpl keeps this transaction for all its queries, inserts, updates and
        /// deletes, so ReplaceRows' delete-then-insert runs on the same transaction as the caller's
        /// other work.
        /// </summary>
        public virtual BoPrintersImpl GetPrinters(BxIDALTransaction transaction)
        {
            return new BoPrintersImpl(transaction);
        }

        public virtual BoProductionOrderLinesImpl GetProductionOrderLines(BxIDALTransaction transaction)
        {
            return new BoProductionOrderLinesImpl(transaction);
        }

        public virtual BoProductionOrdersImpl GetProductionOrders(BxIDALTransaction transaction)
        {
            return new BoProductionOrdersImpl(transaction);
        }

        public virtual BoPurchaseOrdersImpl GetPurchaseOrders(BxIDALTransaction transaction)
        {
            return new BoPurchaseOrdersImpl(transaction);
        }

        public virtual BoReceiptFromProductionsImpl GetReceiptFromProductions(BxIDALTransaction transaction)
        {
            return new BoReceiptFromProductionsImpl(transaction);
        }

        public virtual BoReturnComponentsImpl GetReturnComponents(BxIDALTransaction transaction)
        {
            return new BoReturnComponentsImpl(transaction);
        }

        public virtual BoSalesOrderLinesImpl GetSalesOrderLines(BxIDALTransaction transaction)
        {
            return new BoSalesOrderLinesImpl(transaction);
        }

        /// <summary>
        /// BoSalesOrdersImpl in turn asks Me for the general object in QueryByDocEntries, so an
        /// override of GetGeneral also changes how sales orders are read.
        /// </summary>
        public virtual BoSalesOrdersImpl GetSalesOrders(BxIDALTransaction transaction)
        {
            return new BoSalesOrdersImpl(transaction);
        }

        public virtual BoSalesReturnsImpl GetSalesReturns(BxIDALTransaction transaction)
        {
            return new BoSalesReturnsImpl(transaction);
        }

        public virtual BoSerialNumbersImpl GetSerialNumbers(BxIDALTransaction transaction)
        {
            return new BoSerialNumbersImpl(transaction);
        }

        /// <summary>
        /// The returned object calls back into Me for GetGeneral and GetWarehouses when it builds
        /// its warehouse condition.
        /// </summary>
        public virtual BoWarehouseItemsImpl GetWarehouseItems(BxIDALTransaction transaction)
        {
            return new BoWarehouseItemsImpl(transaction);
        }

        /// <summary>
        /// BoWarehouseItemsImpl calls this only when no warehouse code is given, branchId is above
        /// 0 and SkipBranchInConditions is false. It fetches that branch's warehouse codes in code
        /// order.
        /// </summary>
        public virtual BoWarehousesImpl GetWarehouses(BxIDALTransaction transaction)
        {
            return new BoWarehousesImpl(transaction);
        }
    }
}
