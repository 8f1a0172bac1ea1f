using System;
using System.Collections.Generic;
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
    }
}
