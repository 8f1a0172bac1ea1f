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
            var parameters = new List<object>();
            string sql = "SELECT * FROM [WOR1] WHERE [DocEntry] IN (" + BxCoreUtility.Parameters(parameters, absEntries) + ") ORDER BY [DocEntry], [LineNum]";
            return myTransaction.QueryDataTableWithParameters<ProductionOrders_LinesDataTable>(sql, parameters.ToArray()).ToList();
        }

        /// <summary>The lines of the production order, by line number.</summary>
        public virtual List<ProductionOrders_LinesRow> GetForOrder(int absEntry)
        {
            return QueryForOrder(absEntry, string.Empty);
        }

        /// <summary>
        /// The lines of the production order that are issued by hand: manual issue (M) item lines
        /// (type 4); for returns only those with an issued quantity.
        /// </summary>
        public virtual List<ProductionOrders_LinesRow> GetManualLines(int absEntry, bool forReturn)
        {
            return QueryForOrder(absEntry, " AND [IssueType] = 'M' AND [ItemType] = 4" + (forReturn ? " AND [IssuedQty] > 0" : string.Empty));
        }

        private List<ProductionOrders_LinesRow> QueryForOrder(int absEntry, string condition)
        {
            return new List<ProductionOrders_LinesRow>(myTransaction.QueryDataTableWithParameters<ProductionOrders_LinesDataTable>(
                "SELECT * FROM [WOR1] WHERE [DocEntry] = @p0" + condition + " ORDER BY [LineNum]", absEntry));
        }
    }
}
