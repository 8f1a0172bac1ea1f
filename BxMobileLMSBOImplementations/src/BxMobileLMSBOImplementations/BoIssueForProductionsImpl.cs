using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;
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

        /// <summary>
        /// Posts the head as one goods issue (issue for production), its lines based on production order lines.
        /// </summary>
        /// <returns>The DocEntry of the goods issue.</returns>
        public virtual int IssueForProduction_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oInventoryGenExit, BOMobileTransactionType.mttProductionIssue, new List<MobileTransactionHeadRow> { transactionHeadRow }, empId, userFields, branchId);
        }
    }
}
