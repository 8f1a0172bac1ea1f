using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Sales orders (ORDR), posted and updated through the DI API.
    /// </summary>
    public class BoSalesOrdersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoSalesOrdersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual SalesOrdersDataTable QueryByDocEntries(List<int> docEntries, int branchId)
        {
            throw new NotImplementedException("issue 6");
        }

        public virtual List<int> UpdateSOFromHeadCode(int docEntry, MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }

        public virtual int Post(MobileTransactionHeadRow transactionHeadRow, int empId, bool isConsignmentHead, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
