using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxMobileLMSDataSets;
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

        public virtual List<SerialNumberQuantitiesRow> GetStockForEmptySerialItem(string warehouseCode, List<string> itemCodes, bool includeAllocated, int branchId)
        {
            throw new NotImplementedException("issue 3");
        }

        /// <summary>The stock (OITW) of the given warehouse (Item1) and item (Item2) pairs.</summary>
        public virtual WarehouseItemsDataTable QueryForWarehouseItems(List<Tuple<string, string>> warehouseItems)
        {
            if (warehouseItems.Count < 1)
                return new WarehouseItemsDataTable();

            var parameters = new List<object>();
            string filter = string.Join(" OR ", warehouseItems.Select(t =>
                "([WhsCode] = " + BoGeneralImpl.Parameter(parameters, t.Item1) + " AND [ItemCode] = " + BoGeneralImpl.Parameter(parameters, t.Item2) + ")"));
            return myTransaction.QueryDataTableWithParameters<WarehouseItemsDataTable>("SELECT * FROM [OITW] WHERE " + filter, parameters.ToArray());
        }
    }
}
