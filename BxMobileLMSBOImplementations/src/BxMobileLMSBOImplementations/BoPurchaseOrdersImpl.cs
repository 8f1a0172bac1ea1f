using BxDALInterfaces;
using BxLibCore;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Purchase orders (OPOR).
    /// </summary>
    public class BoPurchaseOrdersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPurchaseOrdersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The purchase order with the document number, in the business place unless branchId is NULL_Int; null when not found.</summary>
        public virtual PurchaseOrdersRow GetByDocNumber(int docNumber, int branchId)
        {
            string sql = "SELECT * FROM [OPOR] WHERE [DocNum] = @p0" + (BxCoreUtility.IsNullInt(branchId) ? "" : " AND [BPLId] = @p1");
            PurchaseOrdersDataTable table = myTransaction.QueryDataTableWithParameters<PurchaseOrdersDataTable>(sql, docNumber, branchId);
            return table.Count > 0 ? table[0] : null;
        }
    }
}
