using System;
using System.Collections.Generic;
using System.Linq;
using BLServicesBaseInterfaces;
using BxDALInterfaces;
using BxMobileLMSBusinessLogicTransactions;
using BXMobileLMSData;
using TxBOImplementations;

namespace BXMobileLMSBLL
{
    /// <summary>
    /// The sessions that a host registers for its clients, and the lines and stocks behind the
    /// documents that the service lists.
    /// </summary>
    public partial class BXMobileLMSBLL
    {
        private readonly BXMobileLMSDataConverter myDataConverter = new BXMobileLMSDataConverter();

        /// <summary>The session of each client, by the authentication context of its requests.</summary>
        public Dictionary<string, BxDBConnectionParams> Sessions { get; } = new Dictionary<string, BxDBConnectionParams>();

        /// <summary>The business-transaction service of each client, by the authentication context of its requests.</summary>
        public Dictionary<string, BxMobileLMSBusinessTransactions> FensanixScanBLLs { get; } = new Dictionary<string, BxMobileLMSBusinessTransactions>();

        /// <summary>The open lines of the transfer requests, each with whether its from warehouse has stock of its item.</summary>
        public List<StockTransferLine> GetOpenStockTransferRequestLines(BLRequestContext request, List<int> docEntries, int branchId)
        {
            var lines = FensanixScanBLLs[request.AuthenticationContext].StockTransferRequestLines_QueryOpenForRequests(Sessions[request.AuthenticationContext], docEntries);
            return SetAvailableStocks(request, myDataConverter.GetStockTransferLineList(lines), branchId);
        }

        /// <summary>The open lines of the drafts; when checkAvailableStocks, each with whether its from warehouse has stock of its item.</summary>
        public List<StockTransferLine> GetOpenDocumentDraftLines(BLRequestContext request, List<int> docEntries, bool checkAvailableStocks, int branchId)
        {
            var lines = FensanixScanBLLs[request.AuthenticationContext].DocumentDraftLines_QueryOpenForDrafts(Sessions[request.AuthenticationContext], docEntries);
            var list = myDataConverter.GetStockTransferLineList(lines);
            return checkAvailableStocks ? SetAvailableStocks(request, list, branchId) : list;
        }

        /// <summary>
        /// The stock of the given warehouse (Item1) and item (Item2) pairs. The branch asks for nothing
        /// more: the warehouses are given.
        /// </summary>
        public List<BinLocationStock> GetBinLocationStocks(BLRequestContext request, List<Tuple<string, string>> whsItems, int branchId)
        {
            var stocks = FensanixScanBLLs[request.AuthenticationContext].WarehouseItems_QueryForWarehouseItems(Sessions[request.AuthenticationContext], whsItems);
            return myDataConverter.GetBinLocationStockList(stocks);
        }

        private List<StockTransferLine> SetAvailableStocks(BLRequestContext request, List<StockTransferLine> lines, int branchId)
        {
            var stocks = GetBinLocationStocks(request, lines.Select(l => Tuple.Create(l.WarehouseCode, l.ItemCode)).Distinct().ToList(), branchId);
            foreach (var line in lines)
                line.AvailableStocksInWarehouse = stocks.Where(s => s.WarehouseCode == line.WarehouseCode && s.ItemCode == line.ItemCode).Sum(s => s.OnHandQuantity) > 0.0M;
            return lines;
        }

        /// <summary>The index of the DocEntry field of the user query's result; the first field when it has none.</summary>
        private static void StockTransferRequests_GetFieldNameIndexes(TxUserQueryResult data, out int docEntryIndex)
        {
            docEntryIndex = Math.Max(0, data.FieldNames.FindIndex(n => string.Equals(n, "DocEntry", StringComparison.OrdinalIgnoreCase)));
        }
    }
}
