/*
 * Reads chosen lines of one sales order by handing a one-entry map from its DocEntry to the wanted
 * line numbers to the document-lines object of the factory's current Me.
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
    /// Sales order lines (RDR1).
    /// </summary>
    public class BoSalesOrderLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoSalesOrderLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The lines of the sales order with the given line numbers.</summary>
        public virtual List<SalesOrders_LinesRow> QueryForDocEntryAndLineNums(int docEntry, List<int> lineNums)
        {
            // For docEntry 12 and lineNums {0, 2}, the map holds the single entry 12 → [0, 2], and
            // the typed rows come back copied into a new list.
            return BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(myTransaction).QueryForDocEntriesAndLines<SalesOrders_LinesDataTable>(
                new BxDictionary<int, List<int>> { { docEntry, lineNums } }).ToList();
        }
    }
}
