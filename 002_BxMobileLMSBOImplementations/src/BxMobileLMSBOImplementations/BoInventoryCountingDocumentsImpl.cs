using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Inventory counting documents (OINC).
    /// </summary>
    public class BoInventoryCountingDocumentsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryCountingDocumentsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual Tuple<InventoryCountingDataTable, int> QueryOpen(int docNumber, DateTime countDate, string inventoryCounter, int userId, int branchId, int maxCount, int pageNum)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
