using System;
using System.Collections.Generic;
using BxDALInterfaces;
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

        public virtual List<SalesOrders_LinesRow> QueryForDocEntryAndLineNums(int docEntry, List<int> lineNums)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
