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
    /// Inventory transfer request lines (WTQ1).
    /// </summary>
    public class BoInventoryTransferRequestLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryTransferRequestLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The lines of the given requests (key) with the given line numbers (value).</summary>
        public virtual List<InventoryTransferRequest_LinesRow> QueryForDocEntriesAndLines(BxDictionary<int, List<int>> docEntriesAndLines)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetDocumentLines(myTransaction).QueryForDocEntriesAndLines<InventoryTransferRequest_LinesDataTable>(docEntriesAndLines).ToList();
        }
    }
}
