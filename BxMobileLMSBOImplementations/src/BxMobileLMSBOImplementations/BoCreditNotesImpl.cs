using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts A/R credit notes through the DI API.
    /// </summary>
    public class BoCreditNotesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoCreditNotesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Posts the head as one A/R credit note. No user fields are passed for credit notes, so
        /// <paramref name="udfDisableForDocTypeARAndSTS"/> has nothing to disable.
        /// </summary>
        /// <returns>The DocEntry of the credit note.</returns>
        public virtual int CreditNote_Post(MobileTransactionHeadRow transactionHeadRow, int empID, int branchId, bool udfDisableForDocTypeARAndSTS)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oCreditNotes, VVDocumentTypeEnum.itARCreditMemo, new List<MobileTransactionHeadRow> { transactionHeadRow }, empID, null, branchId);
        }
    }
}
