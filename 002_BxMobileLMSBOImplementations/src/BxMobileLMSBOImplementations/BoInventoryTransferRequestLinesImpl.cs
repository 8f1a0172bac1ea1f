using System;
using System.Collections.Generic;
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

        public virtual List<InventoryTransferRequest_LinesRow> QueryForDocEntriesAndLines(BxDictionary<int, List<int>> docEntriesAndLines)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
