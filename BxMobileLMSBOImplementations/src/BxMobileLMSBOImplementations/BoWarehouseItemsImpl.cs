using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Stock of items per warehouse.
    /// </summary>
    public class BoWarehouseItemsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoWarehouseItemsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// The serial quantities (OSRQ) of the items' serials that have no serial number yet, oldest first. Only the
        /// free quantity counts unless includeAllocated is set. Without a warehouse the warehouses of the business
        /// place are taken, unless branchId is not above 0 or the company has no business places.
        /// </summary>
        public virtual List<SerialNumberQuantitiesRow> GetStockForEmptySerialItem(string warehouseCode, List<string> itemCodes, bool includeAllocated, int branchId)
        {
            List<object> values = new List<object>();
            string sql = "SELECT [OSRQ].*, [OSRN].[MnfSerial] AS [SerialNumberTrans] FROM [OSRQ] INNER JOIN [OSRN] ON [OSRN].[AbsEntry] = [OSRQ].[MdAbsEntry]"
                + " WHERE [OSRQ].[ItemCode] IN (" + BxCoreUtility.Parameters(values, itemCodes) + ") AND ([OSRN].[MnfSerial] IS NULL OR [OSRN].[MnfSerial] = '')"
                + (includeAllocated ? " AND [OSRQ].[Quantity] > 0" : " AND [OSRQ].[Quantity] - [OSRQ].[CommitQty] > 0");

            List<string> warehouseCodes = !BxCoreUtility.IsEmpty(warehouseCode) ? new List<string> { warehouseCode }
                : branchId > 0 && !BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SkipBranchInConditions ? BxMobileLMSBOFactoryImpl.Me.GetWarehouses(myTransaction).GetBranchWarehouseCodes(branchId)
                : null;
            if (warehouseCodes != null)
            {
                sql += " AND [OSRQ].[WhsCode] IN (" + BxCoreUtility.Parameters(values, warehouseCodes) + ")";
            }

            return myTransaction.QueryDataTableWithParameters<SerialNumberQuantitiesDataTable>(sql + " ORDER BY [OSRN].[SysNumber]", values.ToArray()).ToList();
        }

        /// <summary>The stock (OITW) of the given warehouse (Item1) and item (Item2) pairs.</summary>
        public virtual WarehouseItemsDataTable QueryForWarehouseItems(List<Tuple<string, string>> warehouseItems)
        {
            if (warehouseItems.Count < 1)
                return new WarehouseItemsDataTable();

            var parameters = new List<object>();
            string filter = string.Join(" OR ", warehouseItems.Select(t =>
                "([WhsCode] = " + BxCoreUtility.Parameter(parameters, t.Item1) + " AND [ItemCode] = " + BxCoreUtility.Parameter(parameters, t.Item2) + ")"));
            return myTransaction.QueryDataTableWithParameters<WarehouseItemsDataTable>("SELECT * FROM [OITW] WHERE " + filter, parameters.ToArray());
        }
    }
}
