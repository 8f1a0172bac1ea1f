using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// A/R invoice lines (INV1).
    /// </summary>
    public class BoARInvoiceLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoARInvoiceLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual List<ARInvoice_LinesRow> QueryForDocEntryAndLineNums(int docEntry, List<int> lineNums)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
