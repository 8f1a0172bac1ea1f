using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts receipts from production through the DI API.
    /// </summary>
    public class BoReceiptFromProductionsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoReceiptFromProductionsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int ReceiptFromProductions_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
