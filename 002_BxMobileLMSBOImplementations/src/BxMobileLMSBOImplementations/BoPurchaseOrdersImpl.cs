using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Purchase orders (OPOR).
    /// </summary>
    public class BoPurchaseOrdersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPurchaseOrdersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual PurchaseOrdersRow GetByDocNumber(int docNumber, int branchId)
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
