using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Production order lines (WOR1).
    /// </summary>
    public class BoProductionOrderLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoProductionOrderLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual List<ProductionOrders_LinesRow> GetForOrders(List<int> absEntries)
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
