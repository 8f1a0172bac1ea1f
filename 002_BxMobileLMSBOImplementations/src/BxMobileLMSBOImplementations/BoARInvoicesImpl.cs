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

        public virtual ARInvoiceDataTable QueryByDocEntries(List<int> docEntries, int branchId)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
