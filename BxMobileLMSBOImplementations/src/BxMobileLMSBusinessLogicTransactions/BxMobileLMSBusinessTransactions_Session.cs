using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSBOImplementations;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBusinessLogicTransactions
{
    /// <summary>
    /// The service that callers use with a session: every call opens the transactions it needs on
    /// the session's company database (and DI API company).
    /// </summary>
    public partial class BxMobileLMSBusinessTransactions
    {
        /// <summary>Gives the codes of new rows, inside the transaction that is open when it is asked.</summary>
        protected readonly BxADONETSequenceService mySequenceService;

        public BxMobileLMSBusinessTransactions()
        {
            mySequenceService = new BxADONETSequenceService();
        }

        /// <summary>How long the last posting loop of InventoryTransfers_PostForSalesOrders took.</summary>
        public string DIUpdateTime { get; set; }

        public virtual BxADONETSequenceService GetSequenceService()
        {
            return mySequenceService;
        }

        public virtual BxIDALTransaction StartReadOnlyTransaction(BxDBConnectionParams session)
        {
            return new BxADONETTransaction(session, true);
        }

        public virtual BxIDALTransaction StartReadWriteTransaction(BxDBConnectionParams session)
        {
            return new BxADONETTransaction(session, false);
        }

        /// <summary>A transaction on the company database and the session's DI API company.</summary>
        public virtual BxISBODITransaction StartSBODITransaction(BxDBConnectionParams session, bool readOnly)
        {
            return new BxSBODITransaction(session, readOnly);
        }

        /// <summary>
        /// The creation type of each head, by head code, read through the user query
        /// bx_mobile_wh9_document_creationtypes (group BXMOBILEWH9; [%1] employee, [%2] terminal,
        /// [%3] head code; its first field is the creation type). A head for which the query gives
        /// no row is left out; null when the query does not exist.
        /// </summary>
        public virtual Dictionary<string, int> UserQueries_GetDocumentCreationTypesForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empID, string terminalID)
        {
            Dictionary<string, int> creationTypes = new Dictionary<string, int>();
            using (BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                foreach (string headCode in headCodes)
                {
                    Dictionary<string, string> replacements = new Dictionary<string, string>();
                    replacements.Add("[%1]", BxCoreUtility.ToSQLString(empID));
                    replacements.Add("[%2]", BxCoreUtility.ToSQLString(terminalID));
                    replacements.Add("[%3]", BxCoreUtility.ToSQLString(headCode));

                    List<Dictionary<string, object>> rows = this.UserQueryExecute(tx, "bx_mobile_wh9_document_creationtypes", "BXMOBILEWH9", null, replacements);
                    if (rows == null)
                        return null;
                    object creationType = rows.Count > 0 ? rows[0].Values.FirstOrDefault() : null;
                    if (creationType != null)
                        creationTypes[headCode] = Convert.ToInt32(creationType, CultureInfo.InvariantCulture);
                }
                tx.Commit();
            }
            return creationTypes;
        }

        public virtual Dictionary<string, int> UserQueries_GetDocumentCreationTypesForHeadCodes(BxDBConnectionParams session, List<MobileTransactionHeadRow> headRows, int empId, string terminalId)
        {
            return this.UserQueries_GetDocumentCreationTypesForHeadCodes(session, headRows.Select(h => h.Code).Distinct().ToList(), empId, terminalId);
        }

        /// <summary>
        /// The open heads among the codes, with lines and entries, grouped by CardCode; the heads
        /// found are then set to Pending in a transaction of their own, after the reading one ended.
        /// </summary>
        public virtual Dictionary<string, List<MobileTransactionHeadRow>> GetTransactionHeadRowsGroupedByCardCodeAndSetToPending(BxDBConnectionParams session, List<string> headCodes)
        {
            Dictionary<string, List<MobileTransactionHeadRow>> headRows;
            using (BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                headRows = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx).MobileTransactionHeads_GetListsGroupedByCardCode(headCodes);
                tx.Commit();
            }

            SetHeadAndChildrenStatus(session, headRows.Values.SelectMany(rows => rows).Select(row => row.Code).ToList(), VVTransactionStatusEnum.Pending);
            return headRows;
        }

        /// <summary>
        /// An error of the DI API ("***SBO***" and SAP's text) is thrown again as SAP's text alone,
        /// led by the business place when one is given, with the error as inner exception. Any
        /// other error gives true: the caller rethrows it as it is. So no error is ever lost.
        /// </summary>
        protected virtual bool MakeUserFriendlierSAPMessage(Exception ex, BxISBODITransaction sboTx, int branchId)
        {
            const string sboMarker = "***SBO***";
            int markerAt = ex.Message.IndexOf(sboMarker, StringComparison.Ordinal);
            if (markerAt < 0)
                return true;

            string message = ex.Message.Substring(markerAt + sboMarker.Length).Trim();
            if (branchId > 0)
            {
                BusinessPlacesRow place = BxMobileLMSBOFactoryImpl.Me.GetBusinessPlaces(sboTx).GetBusinessPlaceByBPLId(branchId);
                message = "Business place " + (place == null ? branchId.ToString(CultureInfo.InvariantCulture) : place.BPLNameSBO) + ": " + message;
            }
            throw new Exception(message, ex);
        }

        /// <summary>The SBO administration row of the company, or null when it has none.</summary>
        public virtual SBOAdministrationRow SBOAdministrationGet(BxDBConnectionParams session)
        {
            using (BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                SBOAdministrationRow retVal = BxMobileLMSBOFactoryImpl.Me.GetGeneral(tx).SBOAdministrationGet();
                tx.Commit();
                return retVal;
            }
        }

        /// <summary>
        /// Runs the user query stored under the name in the category named by the group (OUQR,
        /// OQCN) on the transaction: each @name of the parameters is bound as an SQL parameter, each
        /// key of the replacements (e.g. [%1]) is replaced by its text. The rows come as field name
        /// and value (DB NULL as null); null when no such query exists.
        /// </summary>
        public virtual List<Dictionary<string, object>> UserQueryExecute(BxIDALTransaction tx, string queryName, string queryGroup, Dictionary<string, object> parameters, Dictionary<string, string> replacements)
        {
            string sql;
            using (TxISQLRecordset rs = tx.GetRecordset("SELECT [OUQR].[QString] FROM [OUQR] JOIN [OQCN] ON [OQCN].[CategoryId] = [OUQR].[QCategory]"
                + " WHERE [OUQR].[QName] = @p0 AND [OQCN].[CatName] = @p1", queryName, queryGroup))
            {
                if (rs.EoF)
                    return null;
                sql = rs.GetFieldString("QString");
            }

            List<object> values = new List<object>();
            if (parameters != null)
                sql = BxCoreUtility.NamedParameters(sql, parameters, values);
            if (replacements != null)
            {
                foreach (KeyValuePair<string, string> replacement in replacements)
                    sql = sql.Replace(replacement.Key, replacement.Value);
            }

            DataTable table = tx.QueryDataTableWithParameters<DataTable>(sql, values.ToArray());
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (DataRow row in table.Rows)
                rows.Add(table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c] is DBNull ? null : row[c]));
            return rows;
        }
    }
}
