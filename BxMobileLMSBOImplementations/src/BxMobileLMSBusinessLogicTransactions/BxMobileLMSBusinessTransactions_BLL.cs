/*
 * Wraps the read queries of the handheld service as thin virtual methods. Each method passes a
 * lambda to QueryReadOnly. The lambda takes the business object from BxMobileLMSBOFactoryImpl.Me
 * on the transaction it is given. QueryReadOnly opens the transaction through
 * StartReadOnlyTransaction, runs the lambda, then commits and returns the result, or rolls back
 * and rethrows. The methods keep no state between calls, so they can be called in any order.
 * Because each method is virtual, a subclass can replace a single query.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSBOImplementations;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBusinessLogicTransactions
{
    /// <summary>
    /// The queries of the service for handheld clients (BXMobileLMSBLL): each runs in a read-only
    /// transaction of its own.
    /// </summary>
    public partial class BxMobileLMSBusinessTransactions
    {
        public virtual int GetConfigValueInt(BxDBConnectionParams session, string code, int defaultValue)
        {
            // The default value and the trailing false are passed unchanged to the general
            // business object, which decides when the default applies.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetGeneral(tx).GetConfigIntValue(code, defaultValue, false));
        }

        public virtual bool GetConfigValueBool(BxDBConnectionParams session, string code, bool defaultValue)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetGeneral(tx).GetConfigBoolValue(code, defaultValue, false));
        }

        public virtual ItemsDataTable Items_QueryByItemCodes(BxDBConnectionParams session, List<string> itemCodes)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetItems(tx).QueryByItemCodes(itemCodes));
        }

        public virtual InventoryTransferRequestDataTable StockTransferRequest_QueryByDocEntries(BxDBConnectionParams session, List<int> docEntries, int branchId)
        {
            // The list of entries and the branch id go to the request business object unchanged,
            // and it does the filtering.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetInventoryTransferRequests(tx).QueryByDocEntries(docEntries, branchId));
        }

        /// <summary>One page of maxCount open requests (pages count from 1) and the count of all of them.</summary>
        public virtual Tuple<InventoryTransferRequestDataTable, int> StockTransferRequests_GetListOfOpen(BxDBConnectionParams session, int docNum, string warehouseFrom, string warehouseTo, int branchId, int maxCount, int pageNum)
        {
            // The tuple pairs one page with the total count, which lets a caller work out the page
            // count. For example, 45 open requests with maxCount 20 give 3 pages, and pageNum 3
            // holds the last 5.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetInventoryTransferRequests(tx).QueryOpen(docNum, warehouseFrom, warehouseTo, branchId, maxCount, pageNum));
        }

        public virtual InventoryTransferRequest_LinesDataTable StockTransferRequestLines_QueryOpenForRequests(BxDBConnectionParams session, List<int> docEntries)
        {
            // One generic QueryOpenForDocEntries serves request lines, draft lines and purchase
            // order lines. The type argument selects the typed table that comes back.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(tx).QueryOpenForDocEntries<InventoryTransferRequest_LinesDataTable>(docEntries));
        }

        /// <summary>One page of maxCount open drafts (pages count from 1) and the count of all of them.</summary>
        public virtual Tuple<DocumentDraftDataTable, int> DocumentDrafts_GetListOfOpen(BxDBConnectionParams session, int docNum, string warehouseFrom, string warehouseTo, int baseDocType, int docType, string transferType, int branchId, int maxCount, int pageNum)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetDocumentDrafts(tx).QueryOpen(docNum, warehouseFrom, warehouseTo, baseDocType, docType, transferType, branchId, maxCount, pageNum));
        }

        public virtual DocumentDraft_LinesDataTable DocumentDraftLines_QueryOpenForDrafts(BxDBConnectionParams session, List<int> docEntries)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(tx).QueryOpenForDocEntries<DocumentDraft_LinesDataTable>(docEntries));
        }

        public virtual PurchaseOrders_LinesDataTable PurchaseOrderLines_QueryOpenForOrder(BxDBConnectionParams session, int docEntry)
        {
            // The single entry is wrapped in a one-element list so that the shared many-entries
            // query can be reused.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(tx).QueryOpenForDocEntries<PurchaseOrders_LinesDataTable>(new List<int> { docEntry }));
        }

        public virtual PurchaseInvoice_LinesDataTable APReserveInvoiceLines_QueryOpenForInvoice(BxDBConnectionParams session, int docEntry)
        {
            // Reserve invoice lines use a query of their own instead of QueryOpenForDocEntries.
            // Per PurchaseInvoice_LinesDataTable, reserve invoices are marked on the head, not on
            // the lines.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(tx).QueryOpenForAPReserveInvoice(docEntry));
        }

        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForDocLine(BxDBConnectionParams session, int baseDocEntry, int baseLineNumber, int baseDocType, int docType, bool isBatch, bool isSerial, bool onlyOpen, int userId)
        {
            // Every filter, including onlyOpen and userId, is passed through untouched. The result
            // is a plain list of rows rather than a typed table.
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx)
                .MobileTransactionEntries_GetForDocLine(baseDocEntry, baseLineNumber, baseDocType, docType, isBatch, isSerial, onlyOpen, userId));
        }

        public virtual List<ProductionOrders_LinesRow> ProductionOrderLines_GetForOrder(BxDBConnectionParams session, int docEntry)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetProductionOrderLines(tx).GetForOrder(docEntry));
        }

        public virtual List<ProductionOrders_LinesRow> ProductionOrderLines_GetManualLines(BxDBConnectionParams session, int docEntry, bool forReturn)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetProductionOrderLines(tx).GetManualLines(docEntry, forReturn));
        }

        /// <summary>The stock of the given warehouse (Item1) and item (Item2) pairs.</summary>
        public virtual WarehouseItemsDataTable WarehouseItems_QueryForWarehouseItems(BxDBConnectionParams session, List<Tuple<string, string>> warehouseItems)
        {
            return QueryReadOnly(session, tx => BxMobileLMSBOFactoryImpl.Me.GetWarehouseItems(tx).QueryForWarehouseItems(warehouseItems));
        }

        /// <summary>Runs the query in a read-only transaction of its own, committed when it ends well.</summary>
        private T QueryReadOnly<T>(BxDBConnectionParams session, Func<BxIDALTransaction, T> query)
        {
            // The using block disposes the transaction on every path, after Commit or Rollback has
            // run.
            using (BxIDALTransaction dalTx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    T result = query(dalTx);
                    // Commit runs only after the query has returned, so a query that throws never
                    // commits.
                    dalTx.Commit();
                    return result;
                }
                catch
                {
                    dalTx.Rollback();
                    // The bare throw rethrows the original exception with its stack trace after
                    // the rollback.
                    throw;
                }
            }
        }
    }
}
