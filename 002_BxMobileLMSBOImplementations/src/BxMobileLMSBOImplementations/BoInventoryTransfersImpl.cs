using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxDALforADONET;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts inventory transfers through the DI API.
    /// </summary>
    public class BoInventoryTransfersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryTransfersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int StockTransfer_Post(MobileTransactionHeadRow transactionHeadRow, int empId, bool asDraft, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, BxADONETSequenceService seq, int branchId, bool isVoidTransferDraft)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
