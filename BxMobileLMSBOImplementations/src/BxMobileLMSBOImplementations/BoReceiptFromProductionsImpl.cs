using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;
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

        /// <summary>
        /// Posts the head as one goods receipt from production: a line with a negative base line receives the
        /// finished product of the production order, others receive its by-product lines.
        /// </summary>
        /// <returns>The DocEntry of the goods receipt.</returns>
        public virtual int ReceiptFromProductions_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oInventoryGenEntry, BOMobileTransactionType.mttProductionReceipt, new List<MobileTransactionHeadRow> { transactionHeadRow }, empId, userFields, branchId);
        }
    }
}
