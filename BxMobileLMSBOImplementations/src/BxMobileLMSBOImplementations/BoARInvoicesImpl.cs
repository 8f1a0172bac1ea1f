using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// A/R invoices (OINV).
    /// </summary>
    public class BoARInvoicesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoARInvoicesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The A/R invoices with the given entries, of the branch when one is given.</summary>
        public virtual ARInvoiceDataTable QueryByDocEntries(List<int> docEntries, int branchId)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).QueryDocumentsByDocEntries<ARInvoiceDataTable>(docEntries, branchId);
        }
    }
}
