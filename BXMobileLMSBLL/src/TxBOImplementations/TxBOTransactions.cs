using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;

namespace TxBOImplementations
{
    /// <summary>
    /// The user queries stored in the company database (OUQR), found by name. A query takes its
    /// parameters by name (@DocNum for the parameter DocNum).
    /// </summary>
    public class TxBOTransactions
    {
        public virtual bool UserQueries_QueryExists(BxDBConnectionParams session, string queryName)
        {
            using (var tx = new BxADONETTransaction(session, true))
                return GetQueryText(tx, queryName) != null;
        }

        /// <summary>Runs the user query with the parameters; an unknown query gives an empty result.</summary>
        public virtual TxUserQueryResult UserQueries_ExecuteGeneral(BxDBConnectionParams session, string queryName, Dictionary<string, object> parameters)
        {
            var result = new TxUserQueryResult();
            using (var tx = new BxADONETTransaction(session, true))
            {
                string sql = GetQueryText(tx, queryName);
                if (sql == null)
                    return result;

                var values = new List<object>();
                DataTable table = tx.QueryDataTableWithParameters<DataTable>(BxCoreUtility.NamedParameters(sql, parameters, values), values.ToArray());
                result.FieldNames.AddRange(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                foreach (DataRow row in table.Rows)
                    result.Rows.Add(row.ItemArray.Select(v => v is DBNull ? null : v).ToList());
            }
            return result;
        }

        /// <summary>The text of the user query of that name, or null.</summary>
        private static string GetQueryText(BxIDALTransaction tx, string queryName)
        {
            using (TxISQLRecordset rs = tx.GetRecordset("SELECT [QString] FROM [OUQR] WHERE [QName] = @p0", queryName))
                return rs.EoF ? null : rs.GetFieldString("QString");
        }
    }
}
