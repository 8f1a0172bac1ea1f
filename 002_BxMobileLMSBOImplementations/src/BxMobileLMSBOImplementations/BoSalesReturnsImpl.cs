using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts sales returns through the DI API.
    /// </summary>
    public class BoSalesReturnsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoSalesReturnsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int SalesReturn_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId, bool udfDisableForDocTypeARAndSTS)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
