/*
 * Serves list queries for a mobile warehouse client: open stock transfer requests, document
 * drafts, purchase order lines, A/P reserve invoice lines and manual production order lines. Each
 * public method looks up the session and data-access object for the caller's authentication
 * context, queries rows through the data layer, and converts them into business objects via
 * myDataConverter. It then enriches them, either with stock availability flags taken from per-line
 * queries or with quantities summed from mobile transaction entries already recorded against each
 * line. Item codes are collected first, so items, barcodes and units of measure load in one
 * FillItemData call before the lines are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BXMobileLMSServices;
using BxMobileLMSBusinessLogicTransactions;

using BxDALInterfaces;
using BXMobileLMSData;
using BLServicesBaseInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using BxMobileLMSBOImplementations;
using BXMobileLMSData.Enums;

using TxBOImplementations;

namespace BXMobileLMSBLL
{
    public partial class BXMobileLMSBLL : ILMSServices
    {
        #region Inventory Transfer Requests

        /// <summary>
        /// Gets a list of stock transfer requests with the given where criteria.
        /// </summary>
        public PagingResult GetOpenStockTransferRequests(
            BLRequestContext request,
            int docNum,
            string warehouseFrom,
            string warehouseTo,
            int employeeId,
            int branchId,
            int pageNum)
        {
            // The session and the data-access object are both looked up by the same authentication
            // context, so they belong to the same caller.
            var session = Sessions[request.AuthenticationContext];
            var dal = FensanixScanBLLs[request.AuthenticationContext];


            // Check whether custom query was delivered and use it
            var tx = new TxBOTransactions();
            // When a user query with this name exists, it replaces the paged listing: the query
            // decides which requests appear and in what order, branchId is applied only when
            // loading them, and pageNum is not used.
            if (tx.UserQueries_QueryExists(session, "bx_mobile_wh9_stocktransferrequest_query_custom"))
            {
                List<int> originalOrder;
                // docEntries holds the distinct entries used for loading, while originalOrder
                // keeps the query's row order for sorting the result below.
                var docEntries = GetOpenStockTransferRequests_RunCustomQueryIfNeeded(session, docNum,
                    warehouseFrom, warehouseTo, employeeId, out originalOrder);

                // Null means the query is missing or returned no rows, and the caller then gets
                // null rather than an empty page.
                if (docEntries == null) return null;

                var requestsQuery =
                    dal.StockTransferRequest_QueryByDocEntries(session, docEntries, branchId);
                var requests = myDataConverter.GetStockTransferRequestList(dal, session, requestsQuery);
                // This path reports a total of 0, because the custom query is not paged.
                if (requests == null) return new PagingResult() { StockTransferRequests = null, TotalResultCount = 0 };

                var lines = GetOpenStockTransferRequestLines(request, docEntries, branchId);


                // Rebuilds the list in the query's row order instead of relying on the order of
                // the loaded requests, and skips entries that were not loaded. For example,
                // originalOrder [7, 3, 9] with only requests 3 and 7 loaded gives [7, 3].
                var sortedList = new List<StockTransfer>();
                foreach (var docEntry in originalOrder)
                {
                    var stRequest = requests.SingleOrDefault(r => r.DocEntry == docEntry);
                    if (stRequest == null) continue;

                    sortedList.Add(stRequest);
                }

                // A request is flagged when at least one of its own lines reports available stock.
                // When the line lookup returned null, the flag stays false.
                foreach (var stRequest in sortedList)
                {
                    stRequest.AvailableStocksInWarehouseForLines = false;
                    if (lines == null) continue;

                    stRequest.AvailableStocksInWarehouseForLines = lines
                                                                       .Where(l => l.DocEntry == stRequest.DocEntry)
                                                                       .Any(line => line.AvailableStocksInWarehouse);
                }


                return new PagingResult() { StockTransferRequests = sortedList, TotalResultCount = 0 };
            }

            {
                // Config value with a default of 10, passed as the maximum count for the page
                // selected by pageNum.
                var maxCount = dal.GetConfigValueInt(session, "BXMMNDTD", 10);

                var tuple = dal.StockTransferRequests_GetListOfOpen(session, docNum, warehouseFrom, warehouseTo,
                    branchId, maxCount, pageNum);
                // Item1 holds the page's rows and Item2 is used as the total result count, which
                // is reported even when conversion yields no requests.
                if (tuple == null) return null;

                var stRequestsTable = tuple.Item1;

                var requests = myDataConverter.GetStockTransferRequestList(dal, session, stRequestsTable);
                if (requests == null) return new PagingResult() { StockTransferRequests = null, TotalResultCount = tuple.Item2 };

                // Keeps each doc entry once, so lines are fetched a single time per document even
                // if it appears in several rows.
                var docEntries = new List<int>();
                foreach (var stRequest in requests)
                {
                    if (docEntries.Contains(stRequest.DocEntry)) continue;

                    docEntries.Add(stRequest.DocEntry);
                }

                // One line lookup covers all requests on the page, and its results are matched
                // back to each request by DocEntry.
                var lines = GetOpenStockTransferRequestLines(request, docEntries, branchId);


                foreach (var stRequest in requests)
                {
                    stRequest.AvailableStocksInWarehouseForLines = false;
                    if (lines == null) continue;

                    stRequest.AvailableStocksInWarehouseForLines = lines
                                                                       .Where(l => l.DocEntry == stRequest.DocEntry)
                                                                       .Any(line => line.AvailableStocksInWarehouse);
                }

                return new PagingResult() { StockTransferRequests = requests, TotalResultCount = tuple.Item2 };
            }
        }

        /// <summary>
        /// Runs a custom UserQuery to get doc entries for Inventory transfers requests which
        /// preserve order.
        /// </summary>
        private static List<int> GetOpenStockTransferRequests_RunCustomQueryIfNeeded(BxDBConnectionParams session,
            int docNum,
            string warehouseFrom,
            string warehouseTo,
            int employeeId,
            out List<int> originalOrder)
        {
            // Assigned before any early return, so on a null result the caller receives an empty
            // order list.
            originalOrder = new List<int>();

            var tx = new TxBOTransactions();
            // Repeats the existence check, so this method also returns null on its own when the
            // query is absent.
            if (!tx.UserQueries_QueryExists(session, "bx_mobile_wh9_stocktransferrequest_query_custom")) return null;


            // The employee id is passed under the name EmployeeNo.
            var parameters = new Dictionary<string, object>()
                                 {
                                     {"DocNum", docNum},
                                     {"WarehouseFrom", warehouseFrom},
                                     {"WarehouseTo", warehouseTo},
                                     {"EmployeeNo", employeeId},
                                 };

            var data = tx.UserQueries_ExecuteGeneral(session, "bx_mobile_wh9_stocktransferrequest_query_custom", parameters);
            int docEntryIndex;
            // Finds which column holds the doc entry. This runs before the empty-rows check, so it
            // also sees results that have no rows.
            StockTransferRequests_GetFieldNameIndexes(data, out docEntryIndex);
            if (data.Rows == null || data.Rows.Count < 1) return null;


            var docEntries = new List<int>();
            foreach (var row in data.Rows)
            {
                // Rows that are empty or have a null first cell are skipped, whichever column
                // holds the doc entry.
                if (row.Count <= 0 || row[0] == null) continue;

                // Stays -1 only when the doc entry cell is null or empty. A failed Int32.TryParse
                // sets it to 0, which passes the non-negative check below.
                var docEntry = -1;
                // The same cell is parsed once per cell of the row. The Contains check keeps each
                // parsed value only once in docEntries.
                foreach (var c in row)
                {
                    if (row[docEntryIndex] != null && !string.IsNullOrEmpty(row[docEntryIndex].ToString())) Int32.TryParse(row[docEntryIndex].ToString(), out docEntry);

                    if (docEntries.Contains(docEntry)) continue;

                    docEntries.Add(docEntry);
                }

                // Each row whose value is non-negative adds one entry to originalOrder, so a
                // document listed in two rows appears twice there.
                if (docEntry < 0) continue;

                originalOrder.Add(docEntry);
            }

            return docEntries;
        }

        #endregion

        #region Draft Documents

        /// <summary>
        /// Gets a list of available drafts for use in inventory postings which can be used
        /// to determine the target source document for the transaction.
        /// </summary>
        public PagingResult GetOpenDocumentDrafts(BLRequestContext request, int docNum,
            string warehouseFrom, string warehouseTo, int baseDocType, int docType,
            VVInventoryTransferType.VVInventoryTransferTypeEnum transferType, int branchId,
            int pageNum)
        {
            var session = Sessions[request.AuthenticationContext];
            var dal = FensanixScanBLLs[request.AuthenticationContext];

            // Config value with a default of 10, passed as the maximum count for the page selected
            // by pageNum.
            var maxCount = dal.GetConfigValueInt(session, "BXMMNDTD", 10);

            // transferType reaches the data layer as its string form from
            // VVInventoryTransferType.ToString.
            var tuple = dal.DocumentDrafts_GetListOfOpen(session, docNum, warehouseFrom, warehouseTo, baseDocType,
                docType, VVInventoryTransferType.ToString(transferType), branchId, maxCount, pageNum);
            if (tuple == null) return null;

            var drafts = myDataConverter.GetDocumentDraftList(dal, session, tuple.Item1);
            if (drafts == null) return new PagingResult() { Drafts = null, TotalResultCount = tuple.Item2 };

            // Keeps each draft doc entry once, so the following line lookup covers every draft on
            // the page in one call.
            var docEntries = new List<int>();
            foreach (var draft in drafts)
            {
                if (docEntries.Contains(draft.DocEntry)) continue;
                docEntries.Add(draft.DocEntry);
            }

            var lines = GetOpenDocumentDraftLines(request, docEntries, true, branchId);
            foreach (var draft in drafts)
            {
                // A draft is flagged when any of its lines reports available stock, and it stays
                // false when the line lookup returned null.
                draft.AvailableStocksInWarehouseForLines = false;
                if (lines == null) continue;

                draft.AvailableStocksInWarehouseForLines = lines
                                                               .Where(l => l.DocEntry == draft.DocEntry)
                                                               .Any(l => l.AvailableStocksInWarehouse);
            }

            return new PagingResult() { Drafts = drafts, TotalResultCount = tuple.Item2 };
        }

        #endregion

        #region Purchase Order Line Receipt

        /// <summary>
        /// Gets the list of purchase order lines for a specific PO doc entry.
        /// These lines will be used to create an MRR (GRPO) document from it
        /// to use it as a source document and to post as received items through
        /// POReceiptForm2.
        /// Only lines with open quantity remaining will also be included.
        /// </summary>
        public List<PurchaseOrderLine> GetPurchaseOrderLines(BLRequestContext request,
            int docEntry)
        {
            // Passes no line filter, so every open line of the order is returned.
            return GetPurchaseOrderLines(request, docEntry, null);
        }

        /// <summary>
        /// Gets a purchase order line for a given purchase order and absolute line number
        /// </summary>
        public PurchaseOrderLine GetPurchaseOrderLine(BLRequestContext request, int docEntry, int lineNumber)
        {
            // Uses the absolute line number as a filter, so at most the matching open line is
            // expected in the result.
            List<PurchaseOrderLine> lines = GetPurchaseOrderLines(request, docEntry, lineNumber);

            if (lines == null || lines.Count == 0) return null;
            // Item is cleared on the returned line, so this single-line result comes without its
            // item object.
            lines[0].Item = null;

            return lines[0];
        }

        /// <summary>
        /// Gets the list of purchase order lines for a specific PO doc entry.
        /// These lines will be used to create an MRR (GRPO) document from it
        /// to use it as a source document and to post as received items through
        /// POReceiptForm2.
        /// Only lines with open quantity remaining will also be included.
        /// </summary>
        protected List<PurchaseOrderLine> GetPurchaseOrderLines(BLRequestContext request,
            int docEntry, int? onlyLineNum)
        {
            var session = Sessions[request.AuthenticationContext];
            var dal = FensanixScanBLLs[request.AuthenticationContext];

            // Only open lines come from the data layer, and a null result is passed on as null.
            var lines = dal.PurchaseOrderLines_QueryOpenForOrder(session, docEntry);
            if (lines == null) return null;

            // Get all item codes, fetch all items and their bar codes and their UoMs, link them above
            var itemCodes = new List<string>();
            // Each item code is kept once, so FillItemData loads every item a single time however
            // many lines share it.
            foreach (var line in lines)
            {
                if (!itemCodes.Contains(line.ItemCodeSBO))
                    itemCodes.Add(line.ItemCodeSBO);
            }

            Dictionary<string, List<BarCode>> barcodeData;
            List<UoM> uoms;
            var itemData = myDataConverter.FillItemData(dal, session, itemCodes, out barcodeData, out uoms);

            List<PurchaseOrderLine> list = myDataConverter.GetPurchaseOrderLineList(lines, itemData, barcodeData, uoms);
            if (list == null) return null;

            // The line filter runs after conversion, so item data is still loaded for every open
            // line. A line number with no match gives an empty list, which GetPurchaseOrderLine
            // turns into null.
            if (onlyLineNum != null)
                list = list.Where(x => x.LineNumber == onlyLineNum).ToList();

            foreach (var poLine in list)
            {
                poLine.Received = 0.0M;
                // Collects the mobile transaction entries already recorded for this order line as
                // GRPO transactions of items, passing the line's batch and serial settings, so
                // they can be summed into Received.
                var trans = dal.MobileTransactionEntries_GetForDocLine(session, docEntry, poLine.LineNumber, VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.GRPOTransaction), VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.Item), poLine.ManageBatchNumbers, poLine.ManageSerialNumbers, true, 0);
                if (trans != null)
                {
                    foreach (var tran in trans)
                        poLine.Received += tran.Quantity;
                }

                // Turns the summed quantity into units by dividing by ItemsPerUnit. For example,
                // 24 recorded with 12 per unit gives 2. An ItemsPerUnit of 0 makes this decimal
                // division throw DivideByZeroException.
                poLine.Received /= poLine.ItemsPerUnit;
            }

            return list;
        }
        #endregion

        #region A/P Reserve Invoice External Receipt

        /// <summary>
        /// Gets the list of A/P reserve invoice lines for a specific reserve invoice doc entry, which
        /// will be used to post external receipts via A/P reserve invoices.
        /// Only lines with open quantity remaining will also be included.
        /// </summary>
        public List<APReserveInvoiceLine> GetAPReserveInvoiceLines(BLRequestContext request,
            int docEntry)
        {
            var session = Sessions[request.AuthenticationContext];
            var dal = FensanixScanBLLs[request.AuthenticationContext];

            // Only lines with open quantity come back from the data layer.
            var lines = dal.APReserveInvoiceLines_QueryOpenForInvoice(session, docEntry);
            // Get all item codes, fetch all items and their bar codes and their UoMs, link them above
            var itemCodes = new List<string>();
            // Each item code is kept once, so item, barcode and unit data load a single time per
            // item.
            foreach (var line in lines)
            {
                if (!itemCodes.Contains(line.ItemCodeSBO))
                    itemCodes.Add(line.ItemCodeSBO);
            }

            Dictionary<string, List<BarCode>> barcodeData;
            List<UoM> uoms;
            var itemData = myDataConverter.FillItemData(dal, session, itemCodes, out barcodeData, out uoms);

            List<APReserveInvoiceLine> list = myDataConverter.GetAPReserveInvoiceLineList(lines, itemData, barcodeData, uoms);
            if (list == null) return null;

            foreach (var invoiceLine in list)
            {
                invoiceLine.Received = 0.0M;
                // Sums entries recorded against this invoice line under the A/P reserve invoice
                // document type, using the same lookup as purchase order receipts.
                var trans = dal.MobileTransactionEntries_GetForDocLine(session, docEntry, invoiceLine.LineNumber, VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.APReserveInvoice), VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.Item), invoiceLine.ManageBatchNumbers, invoiceLine.ManageSerialNumbers, true, 0);
                if (trans != null)
                {
                    foreach (var tran in trans)
                        invoiceLine.Received += tran.Quantity;
                }

                // Converts the summed quantity into units by dividing by ItemsPerUnit, so 24
                // recorded with 12 per unit gives 2.
                invoiceLine.Received /= invoiceLine.ItemsPerUnit;
            }

            return list;
        }
        #endregion

        #region Production Order Manual Lines

        /// <summary>
        /// Gets a list of production order lines which can be input manually by the user
        /// for the specified production order
        /// </summary>
        public List<ProductionOrderLine> GetManualProductionOrderLines(BLRequestContext request,
            int docEntry, bool forReturn, bool forByProducts, int branchId)
        {
            var session = Sessions[request.AuthenticationContext];
            var dal = FensanixScanBLLs[request.AuthenticationContext];

            var userID = 0;
            // When ContextUser is not an integer, TryParse leaves userID at 0.
            Int32.TryParse(request.ContextUser, out userID);

            // Item data is loaded for every line of the order, while the list below is built only
            // from the manual lines selected by forReturn.
            var poLines = dal.ProductionOrderLines_GetForOrder(session, docEntry);

            // Get all item codes, fetch all items and their bar codes and their UoMs, link them above
            var itemCodes = new List<string>();
            foreach (var line in poLines)
            {
                if (!itemCodes.Contains(line.ItemNoSBO))
                    itemCodes.Add(line.ItemNoSBO);
            }

            Dictionary<string, List<BarCode>> barcodeData;
            List<UoM> uoms;
            var itemData = myDataConverter.FillItemData(dal, session, itemCodes, out barcodeData, out uoms);


            var list = myDataConverter.GetProductionOrderLineList(dal.ProductionOrderLines_GetManualLines(session,
                docEntry, forReturn), itemData, barcodeData, uoms);
            if (list == null) return null;

            // Availability cache keyed by warehouse and item joined with "*". Non-inventory items
            // are set to available up front, so their stock is never checked.
            var availabilities = new Dictionary<string, bool>();

            // Distinct warehouse-item pairs, so one GetBinLocationStocks call serves all lines.
            var whsItems = new List<Tuple<string, string>>();
            foreach (var line in list)
            {
                if (!line.Item.IsInventoryItem && !availabilities.ContainsKey(line.Warehouse + "*" + line.ItemNo))
                {
                    availabilities.Add(line.Warehouse + "*" + line.ItemNo, true);
                }

                if (whsItems.Any(t => t.Item1 == line.Warehouse && t.Item2 == line.ItemNo)) continue;

                whsItems.Add(new Tuple<string, string>(line.Warehouse, line.ItemNo));
            }

            var enableTransactionsPerUser = dal.GetConfigValueBool(session, "BXTSFPI", false);
            var stocks = GetBinLocationStocks(request, whsItems, branchId);

            foreach (var line in list)
            {
                // Get transactions for this line for issuing/receipt by byproduct
                var forByproduct = line.PlannedQuantity < 0.0M;

                // Every lookup uses the OPDN document type. The transaction type is by-product
                // receipts, return issues or plain issues, checked in that order.
                var forDocType = VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.OPDN);
                var forTransType = forByproduct ? VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.PurchaseReturnsOPRRreceipts) :
                    (forReturn ? VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.PurchaseReturnsOPRRIssues) :
                        VVDocumentType.ToInt(VVDocumentType.VVDocumentTypeEnum.IssuesOIGNIssues));
                var trans = dal.MobileTransactionEntries_GetForDocLine(session, docEntry,
                    line.LineNumber, forDocType, forTransType,
                    line.Item.ManageBatchNumbers, line.Item.ManageSerialNumbers, true, 0);
                if (trans != null)
                {
                    foreach (var tran in trans)
                    {
                        if (forByproduct) line.PreparedForReceiptByProductQuantity += tran.Quantity;
                        else if (forReturn) line.PreparedForReturnQuantity += tran.Quantity;
                        else line.PreparedForIssueQuantity += tran.Quantity;

                        // The per-user total counts only when the config flag is on and the
                        // entry's employee matches the caller. It adds to the issue figure even on
                        // return or by-product lines.
                        if (enableTransactionsPerUser && tran.EmployeeID == userID)
                        {
                            line.PreparedForIssueQuantityForUser += tran.Quantity;
                        }
                    }
                }

                // A pair seen before reuses its cached flag, including the forced true for
                // non-inventory items.
                if (availabilities.ContainsKey(line.Warehouse + "*" + line.ItemNo))
                {
                    line.AvailableStocksInWarehouse = availabilities[line.Warehouse + "*" + line.ItemNo];
                }
                else
                {
                    // Available when on-hand quantity summed across all bins is above zero. For
                    // example, bins holding 3 and -3 sum to 0 and give false.
                    line.AvailableStocksInWarehouse = stocks
                                                          .Where(
                                                              s => s.WarehouseCode == line.Warehouse && s.ItemCode == line.ItemNo)
                                                          .Sum(s => s.OnHandQuantity) > 0.0M;

                    availabilities.Add(line.Warehouse + "*" + line.ItemNo, line.AvailableStocksInWarehouse);
                }
            }

            // Filter out issue or receipt by product list
            list = list.Where(l => forByProducts ? l.PlannedQuantity < 0.0M : l.PlannedQuantity > 0.0M).ToList();


            // Flag read with a default of false. It decides whether plain issues are filtered by
            // remaining quantity.
            var enableMultipleIssues = dal.GetConfigValueBool(session, "BXMAIMIP", false);
            // Remove all lines which are already fully issued, if they weren't issued by this user
            // If we have to issue to worker, than we don't show lines that are issued for specific user to another worker
            if (!forReturn && !forByProducts && !enableMultipleIssues)
                return list.Where(poLine => poLine.PlannedQuantity - poLine.IssuedQuantity > 0).ToList();

            // For returns remove all fully received lines
            // For byproduct issues remove all lines that are fully issued
            if (!forReturn && forByProducts)
            {
                if (enableMultipleIssues)
                {
                    list = list.Where(l => l.PlannedQuantity < 0.0M).ToList();
                }
                else
                {
                    // Compares magnitudes because by-product quantities are negative. For example,
                    // planned -5 with -2 issued leaves 3, so the line is kept.
                    list = list.Where(l => l.PlannedQuantity < 0.0M &&
                        (Math.Abs(l.PlannedQuantity) - Math.Abs(l.IssuedQuantity)) > 0).ToList();
                }
            }

            // Returns, and plain issues with multiple issues enabled, come back here without any
            // remaining-quantity filter.
            return list;
        }
        #endregion

        #region Sales Order Line Issue

        /// <summary>
        /// Builds a key from the doc entry, "*" and either a transient draft doc type or the line
        /// number. forSOBatchTransfer takes precedence over forBatchDelivery, and in either batch
        /// mode all lines of one order share a key.
        /// </summary>
        static string GetKeyFromSalesOrderLine(SalesOrderLine line, bool forSOBatchTransfer, bool forBatchDelivery)
        {
            return line.DocEntry + "*" + (forSOBatchTransfer ? BxMobileLMSTransientDocTypes.DraftBatchTransfer : (forBatchDelivery ? BxMobileLMSTransientDocTypes.DraftDeliveryTransfer : line.LineNumber));
        }
        #endregion
    }
}
