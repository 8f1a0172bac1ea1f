using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts issues for production through the DI API.
    /// </summary>
    public class BoIssueForProductionsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoIssueForProductionsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int IssueForProduction_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
