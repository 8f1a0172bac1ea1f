using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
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

        /// <summary>The lines of the given production orders, by order and line number.</summary>
        public virtual List<ProductionOrders_LinesRow> GetForOrders(List<int> absEntries)
        {
            string sql = "SELECT * FROM [WOR1] WHERE [DocEntry] IN (" + BxCoreUtility.ParameterNames(0, absEntries.Count) + ") ORDER BY [DocEntry], [LineNum]";
            return myTransaction.QueryDataTableWithParameters<ProductionOrders_LinesDataTable>(sql, absEntries.Cast<object>().ToArray()).ToList();
        }
    }
}
