using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Pick list lines (PKL1).
    /// </summary>
    public class BoPickListLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPickListLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual List<PickLists_LinesRow> GetForDocEntries(List<int> pickEntries, int branchId)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
