using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Inventory transfer requests (OWTQ).
    /// </summary>
    public class BoInventoryTransferRequestsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryTransferRequestsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual InventoryTransferRequestDataTable QueryByAbsEntries(List<int> absEntries, int branchId)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
