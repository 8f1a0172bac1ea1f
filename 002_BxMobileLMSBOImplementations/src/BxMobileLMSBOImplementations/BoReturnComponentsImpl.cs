using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts returns of components to production through the DI API.
    /// </summary>
    public class BoReturnComponentsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoReturnComponentsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int ReturnComponents_Post(MobileTransactionHeadRow transactionHeadRow, int empID, Dictionary<string, object> userFields, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
