using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;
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

        /// <summary>
        /// Posts the head as one goods receipt that returns components to their production order lines.
        /// </summary>
        /// <returns>The DocEntry of the goods receipt.</returns>
        public virtual int ReturnComponents_Post(MobileTransactionHeadRow transactionHeadRow, int empID, Dictionary<string, object> userFields, int branchId)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oInventoryGenEntry, BOMobileTransactionType.mttProductionReturn, new List<MobileTransactionHeadRow> { transactionHeadRow }, empID, userFields, branchId);
        }
    }
}
