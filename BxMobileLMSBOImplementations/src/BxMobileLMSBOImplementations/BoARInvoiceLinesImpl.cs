/*
 * Reads A/R invoice lines by handing the request to the shared document-lines query of the factory
 * singleton, which runs it in the transaction given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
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

        /// <summary>The lines of the A/R invoice with the given line numbers.</summary>
        public virtual List<ARInvoice_LinesRow> QueryForDocEntryAndLineNums(int docEntry, List<int> lineNums)
        {
            // The invoice becomes a one-entry map of DocEntry to line numbers, and the generic
            // query takes its table from the ARInvoice_LinesDataTable type; requested line numbers
            // with no row are just absent from the result.
            return BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(myTransaction).QueryForDocEntriesAndLines<ARInvoice_LinesDataTable>(
                new BxDictionary<int, List<int>> { { docEntry, lineNums } }).ToList();
        }
    }
}
