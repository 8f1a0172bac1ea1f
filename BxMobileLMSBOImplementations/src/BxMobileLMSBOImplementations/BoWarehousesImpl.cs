using System.Collections.Generic;
using BxDALInterfaces;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Warehouses (OWHS).
    /// </summary>
    public class BoWarehousesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoWarehousesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The codes of the warehouses that belong to the business place (branch), in code order.</summary>
        public virtual List<string> GetBranchWarehouseCodes(int branchId)
        {
            List<string> codes = new List<string>();
            using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT [WhsCode] FROM [OWHS] WHERE [BPLid] = @p0 ORDER BY [WhsCode]", branchId))
            {
                while (!rs.EoF)
                {
                    codes.Add(rs.GetFieldString("WhsCode"));
                    rs.MoveNext();
                }
            }
            return codes;
        }
    }
}
