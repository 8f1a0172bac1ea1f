using System.Collections.Generic;
using System.Data;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// The lines of SAP documents, of any line table (POR1, PCH1, WTQ1, DRF1, ...).
    /// </summary>
    public class BoDocumentLinesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoDocumentLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// The open lines (status O with open quantity left) of the given documents, by document and
        /// line number.
        /// </summary>
        public virtual T QueryOpenForDocEntries<T>(List<int> docEntries) where T : DataTable, new()
        {
            return QueryOpenForDocEntries<T>(docEntries, string.Empty);
        }

        /// <summary>The open lines of the A/P reserve invoice: an A/P invoice (OPCH) with isIns Y.</summary>
        public virtual PurchaseInvoice_LinesDataTable QueryOpenForAPReserveInvoice(int docEntry)
        {
            return QueryOpenForDocEntries<PurchaseInvoice_LinesDataTable>(new List<int> { docEntry },
                " AND EXISTS (SELECT 1 FROM [OPCH] WHERE [OPCH].[DocEntry] = [PCH1].[DocEntry] AND [OPCH].[isIns] = 'Y')");
        }

        /// <summary>The lines of the given documents (key) with the given line numbers (value).</summary>
        public virtual T QueryForDocEntriesAndLines<T>(BxDictionary<int, List<int>> docEntriesAndLines) where T : DataTable, new()
        {
            var parameters = new List<object>();
            var conditions = new List<string>();
            foreach (KeyValuePair<int, List<int>> document in docEntriesAndLines)
                conditions.Add("([DocEntry] = " + BxCoreUtility.Parameter(parameters, document.Key) + " AND [LineNum] IN (" + BxCoreUtility.Parameters(parameters, document.Value) + "))");
            return myTransaction.QueryDataTableWithParameters<T>("SELECT * FROM " + BxCoreUtility.QDBTableName(new T()) + " WHERE " + string.Join(" OR ", conditions), parameters.ToArray());
        }

        private T QueryOpenForDocEntries<T>(List<int> docEntries, string condition) where T : DataTable, new()
        {
            var parameters = new List<object>();
            string sql = "SELECT * FROM " + BxCoreUtility.QDBTableName(new T()) + " WHERE [DocEntry] IN (" + BxCoreUtility.Parameters(parameters, docEntries) + ")"
                + " AND [LineStatus] = 'O' AND [OpenQty] > 0" + condition + " ORDER BY [DocEntry], [LineNum]";
            return myTransaction.QueryDataTableWithParameters<T>(sql, parameters.ToArray());
        }
    }
}
