using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// The serial, batch and bin rows of pick list lines.
    /// </summary>
    public class BoPickListLineSerBatBinsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPickListLineSerBatBinsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual List<PickLists_SerialBatchBinDetailsRow> GetForPickLists(List<int> pickEntries, List<PickLists_LinesRow> pickListLines, List<int> lineNumbers, int branchId)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
