using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;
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

        /// <summary>
        /// Posts the head as one sales return; the user fields are not written when
        /// <paramref name="udfDisableForDocTypeARAndSTS"/> disables them for A/R documents.
        /// </summary>
        /// <returns>The DocEntry of the return.</returns>
        public virtual int SalesReturn_Post(MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId, bool udfDisableForDocTypeARAndSTS)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oReturns, VVDocumentTypeEnum.itReturns, new List<MobileTransactionHeadRow> { transactionHeadRow }, empId,
                udfDisableForDocTypeARAndSTS ? null : userFields, branchId);
        }
    }
}
