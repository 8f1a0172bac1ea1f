using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Settings of the add-on (the Settings table, by code), the SBO administration and paging.
    /// </summary>
    public class BoGeneralImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoGeneralImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The setting as a bool ("Y" is true); the default when it is not set, unless it is required.</summary>
        public virtual bool GetConfigBoolValue(string code, bool defaultValue, bool required)
        {
            string value = GetConfigValue(code, required);
            return value == null ? defaultValue : value == "Y";
        }

        /// <summary>The setting as an int; the default when it is not set or not a number, unless it is required.</summary>
        public virtual int GetConfigIntValue(string code, int defaultValue, bool required)
        {
            string value = GetConfigValue(code, required);
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
        }

        private string GetConfigValue(string code, bool required)
        {
            using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT [Value] FROM [Settings] WHERE [Code] = @p0", code))
            {
                if (!rs.EoF)
                    return rs.GetFieldString("Value");
            }
            if (required)
                throw new Exception("The setting " + code + " is not set.");
            return null;
        }

        /// <summary>Branch conditions are skipped when the company has no business places (no branch mode).</summary>
        public virtual bool SkipBranchInConditions
        {
            get
            {
                using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT COUNT(*) AS [Places] FROM [OBPL]"))
                    return rs.GetFieldInt("Places") == 0;
            }
        }

        /// <summary>Traces a DI API call and how long it took.</summary>
        public virtual void LogDiApiCallIfNeeded(string text, TimeSpan duration)
        {
            Trace.WriteLine(text + ": " + duration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture) + " ms");
        }

        /// <summary>The SBO administration row, or null when the company has none.</summary>
        public virtual SBOAdministrationRow SBOAdministrationGet()
        {
            SBOAdministrationDataTable table = myTransaction.QueryDataTable<SBOAdministrationDataTable>(null, null);
            return table.Count > 0 ? table[0] : null;
        }

        /// <summary>The paging suffix appended after ORDER BY; pages count from 1 (0 is the first page too).</summary>
        public static string GetOffsetQuery(int pageNum, int pageSize)
        {
            return " LIMIT " + pageSize + " OFFSET " + (Math.Max(pageNum - 1, 0) * pageSize);
        }

        /// <summary>
        /// The documents of the header table with the given entries, of the branch when one is given and
        /// the company has business places.
        /// </summary>
        public virtual T QueryDocumentsByDocEntries<T>(List<int> docEntries, int branchId) where T : DataTable, new()
        {
            var parameters = new List<object>();
            string sql = "SELECT * FROM " + BxCoreUtility.QDBTableName(new T()) + " WHERE [DocEntry] IN (" + BxCoreUtility.Parameters(parameters, docEntries) + ")";
            if (branchId > 0 && !SkipBranchInConditions)
                sql += " AND [BPLId] = " + BxCoreUtility.Parameter(parameters, branchId);
            return myTransaction.QueryDataTableWithParameters<T>(sql, parameters.ToArray());
        }

        /// <summary>
        /// One page of the table's rows that meet the filter, in the given order, and the count of all
        /// of them. The filter's values are the parameters (see <see cref="BxCoreUtility.Parameter"/>).
        /// </summary>
        public virtual Tuple<T, int> QueryPage<T>(string filter, List<object> parameters, string orderBy, int pageNum, int pageSize) where T : DataTable, new()
        {
            string from = " FROM " + BxCoreUtility.QDBTableName(new T()) + " WHERE " + filter;
            int total;
            using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT COUNT(*) AS [TotalCount]" + from, parameters.ToArray()))
                total = rs.GetFieldInt("TotalCount");
            T page = myTransaction.QueryDataTableWithParameters<T>("SELECT *" + from + " ORDER BY " + orderBy + GetOffsetQuery(pageNum, pageSize), parameters.ToArray());
            return Tuple.Create(page, total);
        }
    }
}
