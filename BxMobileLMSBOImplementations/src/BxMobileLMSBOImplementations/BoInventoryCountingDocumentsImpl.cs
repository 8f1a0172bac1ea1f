using System;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Inventory counting documents (OINC).
    /// </summary>
    public class BoInventoryCountingDocumentsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryCountingDocumentsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// A page of the open countings (by document number) and, as Item2, the number of all that
        /// match. Each filter counts when given: the document number (above 0), the count date
        /// (not NULL_Date), the counter's name (not empty), the counter's id (userId above 0) and
        /// the business place (above 0, in branch mode). A page holds maxCount rows (pages count
        /// from 1; maxCount 0 or less gives all).
        /// </summary>
        public virtual Tuple<InventoryCountingDataTable, int> QueryOpen(int docNumber, DateTime countDate, string inventoryCounter, int userId, int branchId, int maxCount, int pageNum)
        {
            string fromWhere = " FROM [OINC] WHERE [Status] = @p0";
            if (docNumber > 0)
                fromWhere += " AND [DocNum] = @p1";
            if (!BxMobileLMSDataSetUtils.IsNullDate(countDate))
                fromWhere += " AND [CountDate] = @p2";
            if (!BxCoreUtility.IsEmpty(inventoryCounter))
                fromWhere += " AND [CounterName] = @p3";
            if (userId > 0)
                fromWhere += " AND [Taker1Id] = @p4";
            if (branchId > 0 && !BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SkipBranchInConditions)
                fromWhere += " AND [BPLId] = @p5";
            object[] values = { "O", docNumber, countDate.Date, inventoryCounter, userId, branchId };

            int total;
            using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT COUNT(*) AS [TotalCount]" + fromWhere, values))
                total = rs.GetFieldInt("TotalCount");

            string page = maxCount > 0 ? BoGeneralImpl.GetOffsetQuery(pageNum, maxCount) : "";
            InventoryCountingDataTable countings = myTransaction.QueryDataTableWithParameters<InventoryCountingDataTable>("SELECT *" + fromWhere + " ORDER BY [DocNum]" + page, values);
            return Tuple.Create(countings, total);
        }
    }
}
