using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts goods receipt POs through the DI API.
    /// </summary>
    public class BoGoodsReceiptPOsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoGoodsReceiptPOsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual int FreeGoodsReceiptPO_Post(List<MobileTransactionHeadRow> transactionHeadRows, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, int branchId)
        {
            throw new NotImplementedException("issue 5");
        }

        public virtual int GoodsReceipt_PostForPurchaseOrderOrAPReserveInvoice(List<MobileTransactionHeadRow> transactionHeadRows, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, Dictionary<string, List<Dictionary<string, object>>> additionalExpenses, Dictionary<string, List<Dictionary<string, object>>> lineAdditionalExpenses, int branchId, bool udfCopy)
        {
            throw new NotImplementedException("issue 5");
        }

        public virtual bool IsFreeGRPO(string headCode)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
