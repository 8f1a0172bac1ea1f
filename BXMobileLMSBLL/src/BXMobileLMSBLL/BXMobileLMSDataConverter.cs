/*
 * Maps the rows of the typed data tables read from the company database onto the data classes the
 * service returns, one object per row, in row order. FillItemData builds the dictionary of items
 * by item code that the purchase order, A/P reserve invoice and production order line mappers look
 * up for every line, so it must run first with every item code those lines use. Every public
 * member is virtual, so a subclass can replace any single mapping.
 */
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxMobileLMSBusinessLogicTransactions;
using BXMobileLMSData;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BXMobileLMSBLL
{
    /// <summary>
    /// Turns the rows of the company database into the data that the service gives its clients.
    /// </summary>
    public class BXMobileLMSDataConverter
    {
        /// <summary>
        /// Requests and drafts share one mapping that keeps only DocEntry, so
        /// AvailableStocksInWarehouseForLines stays false.
        /// </summary>
        public virtual List<StockTransfer> GetStockTransferRequestList(BxMobileLMSBusinessTransactions dal, BxDBConnectionParams session, InventoryTransferRequestDataTable requests)
        {
            return GetStockTransferList(requests);
        }

        public virtual List<StockTransfer> GetDocumentDraftList(BxMobileLMSBusinessTransactions dal, BxDBConnectionParams session, DocumentDraftDataTable drafts)
        {
            return GetStockTransferList(drafts);
        }

        /// <summary>
        /// Takes any sequence of DocumentRow, so both typed tables can be passed to it.
        /// </summary>
        private static List<StockTransfer> GetStockTransferList(IEnumerable<DocumentRow> documents)
        {
            return documents.Select(d => new StockTransfer { DocEntry = d.DocEntrySBO }).ToList();
        }

        /// <summary>The lines of transfer documents, each with the warehouse it transfers from.</summary>
        public virtual List<StockTransferLine> GetStockTransferLineList(IEnumerable<TransferLineRow> lines)
        {
            // The from warehouse goes into WarehouseCode, the field that SetAvailableStocks pairs
            // with ItemCode to look up stock; AvailableStocksInWarehouse starts false.
            return lines.Select(l => new StockTransferLine { DocEntry = l.DocEntrySBO, ItemCode = l.ItemCodeSBO, WarehouseCode = l.FromWarehouseCodeSBO }).ToList();
        }

        public virtual List<BinLocationStock> GetBinLocationStockList(WarehouseItemsDataTable stocks)
        {
            return stocks.Select(s => new BinLocationStock { WarehouseCode = s.WarehouseCodeSBO, ItemCode = s.ItemCodeSBO, OnHandQuantity = s.OnHandSBO }).ToList();
        }

        /// <summary>
        /// The items of the given codes by item code. Bar codes and units of measure are given empty:
        /// no caller uses them yet.
        /// </summary>
        public virtual Dictionary<string, Item> FillItemData(BxMobileLMSBusinessTransactions dal, BxDBConnectionParams session, List<string> itemCodes,
            out Dictionary<string, List<BarCode>> barcodeData, out List<UoM> uoms)
        {
            // Both out values are always new and empty, whatever item codes are given.
            barcodeData = new Dictionary<string, List<BarCode>>();
            uoms = new List<UoM>();
            // ToDictionary throws ArgumentException if the query returns an item code twice; a
            // code the query does not return gets no entry, and a line mapper that asks for it
            // then throws.
            return dal.Items_QueryByItemCodes(session, itemCodes).ToDictionary(i => i.ItemCodeSBO, i => new Item
            {
                IsInventoryItem = i.InventoryItemSBO,
                ManageBatchNumbers = i.ManageBatchNumbersSBO,
                ManageSerialNumbers = i.ManageSerialNumbersSBO
            });
        }

        public virtual List<PurchaseOrderLine> GetPurchaseOrderLineList(PurchaseOrders_LinesDataTable lines, Dictionary<string, Item> items,
            Dictionary<string, List<BarCode>> barcodeData, List<UoM> uoms)
        {
            return GetDocumentLineList<PurchaseOrderLine>(lines, items);
        }

        public virtual List<APReserveInvoiceLine> GetAPReserveInvoiceLineList(PurchaseInvoice_LinesDataTable lines, Dictionary<string, Item> items,
            Dictionary<string, List<BarCode>> barcodeData, List<UoM> uoms)
        {
            return GetDocumentLineList<APReserveInvoiceLine>(lines, items);
        }

        /// <summary>
        /// Each line's item code must be a key of items, or KeyNotFoundException ends the mapping;
        /// the batch and serial flags are copied from the item, and Received stays zero.
        /// </summary>
        private static List<T> GetDocumentLineList<T>(IEnumerable<DocumentLineRow> lines, Dictionary<string, Item> items) where T : DocumentLine, new()
        {
            return lines.Select(l => new T
            {
                LineNumber = l.LineNumSBO,
                Item = items[l.ItemCodeSBO],
                ItemsPerUnit = l.ItemsPerUnitSBO,
                ManageBatchNumbers = items[l.ItemCodeSBO].ManageBatchNumbers,
                ManageSerialNumbers = items[l.ItemCodeSBO].ManageSerialNumbers
            }).ToList();
        }

        public virtual List<ProductionOrderLine> GetProductionOrderLineList(List<ProductionOrders_LinesRow> lines, Dictionary<string, Item> items,
            Dictionary<string, List<BarCode>> barcodeData, List<UoM> uoms)
        {
            // Items are looked up by ItemNoSBO, so each item number must be in items; the prepared
            // quantities stay zero and AvailableStocksInWarehouse stays false.
            return lines.Select(l => new ProductionOrderLine
            {
                LineNumber = l.LineNumberSBO,
                ItemNo = l.ItemNoSBO,
                Item = items[l.ItemNoSBO],
                Warehouse = l.WarehouseSBO,
                PlannedQuantity = l.PlannedQuantitySBO,
                IssuedQuantity = l.IssuedQuantitySBO
            }).ToList();
        }
    }
}
