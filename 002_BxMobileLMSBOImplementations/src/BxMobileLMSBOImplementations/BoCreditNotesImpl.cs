using System;
using System.Collections.Generic;
using BxDALInterfaces;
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

        public virtual int CreditNote_Post(MobileTransactionHeadRow transactionHeadRow, int empID, int branchId, bool udfDisableForDocTypeARAndSTS)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
