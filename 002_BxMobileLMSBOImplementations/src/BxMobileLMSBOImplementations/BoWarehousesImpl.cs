using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Warehouses (OWHS).
    /// </summary>
    public class BoWarehousesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoWarehousesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual List<string> GetBranchWarehouseCodes(int branchId)
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
