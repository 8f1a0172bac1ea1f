using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSDataSets
{
    /// <summary>
    /// Value rules shared by the users of <see cref="BxMobileLMSDataSet"/>.
    /// </summary>
    public static class BxMobileLMSDataSetUtils
    {
        /// <summary>True for NULL_Date (also the default date).</summary>
        public static bool IsNullDate(DateTime date)
        {
            return date == BxCoreUtility.NULL_Date;
        }

        /// <summary>The states of an open mobile transaction: not prepared or pending.</summary>
        public static List<VVTransactionStatusEnum> GetTransactionStateOpenList()
        {
            return new List<VVTransactionStatusEnum> { VVTransactionStatusEnum.tsNotPrepared, VVTransactionStatusEnum.tsPending };
        }

        public static List<int> GetTransactionStateOpenListAsInt()
        {
            return GetTransactionStateOpenList().Select(VVTransactionStatus.ToInt).ToList();
        }

        /// <summary>The document types that bring stock in.</summary>
        public static List<int> GetIncomingStockDocumentTypesAsInt()
        {
            return new List<VVDocumentTypeEnum>
            {
                VVDocumentTypeEnum.itGoodsReceiptPO, VVDocumentTypeEnum.itGoodsReceipt, VVDocumentTypeEnum.itReceiptFromProduction,
                VVDocumentTypeEnum.itByProductReceipt, VVDocumentTypeEnum.itReturns, VVDocumentTypeEnum.itARCreditMemo
            }.Select(VVDocumentType.ToInt).ToList();
        }
    }
}
