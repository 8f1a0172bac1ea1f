using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BxLibCore
{
    /// <summary>
    /// SQL building helpers shared by the business objects. Clauses render values as SQL literals
    /// (strings quoted with ' doubled, bools as 'Y'/'N', dates as ISO text, BxTime as HHMM) because
    /// the callers concatenate them into the statements they run.
    /// </summary>
    public static class BxCoreUtility
    {
        /// <summary>Stands for a NULL int; written to the database as NULL.</summary>
        public const int NULL_Int = int.MinValue;

        /// <summary>Stands for a NULL date; written to the database as NULL.</summary>
        public static readonly DateTime NULL_Date = DateTime.MinValue;

        /// <summary>The form in which dates are stored and compared.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static bool IsEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullInt(int value)
        {
            return value == NULL_Int;
        }

        /// <summary>
        /// Renders a value as an SQL literal. NULL_Int, NULL_Date and null render as NULL.
        /// </summary>
        public static string ToSQLString(object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    return "NULL";
                case string s:
                    return "'" + s.Replace("'", "''") + "'";
                case bool b:
                    return b ? "'Y'" : "'N'";
                case DateTime d:
                    return d == NULL_Date ? "NULL" : "'" + d.ToString(DateFormat, CultureInfo.InvariantCulture) + "'";
                case BxTime t:
                    return t.ToInt().ToString(CultureInfo.InvariantCulture);
                case Enum e:
                    return Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture);
                case int i:
                    return i == NULL_Int ? "NULL" : i.ToString(CultureInfo.InvariantCulture);
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return ToSQLString(value.ToString());
            }
        }

        public static string DBTableName(DataTable table)
        {
            return table.TableName;
        }

        public static string QDBTableName(DataTable table)
        {
            return "[" + DBTableName(table) + "]";
        }

        public static string DBColumnName(DataColumn column)
        {
            return column.ColumnName;
        }

        public static string QDBColumnName(DataColumn column)
        {
            return "[" + DBColumnName(column) + "]";
        }

        /// <summary>The column qualified with its table, so that clauses also hold in joins.</summary>
        private static string QualifiedName(DataColumn column)
        {
            return QDBTableName(column.Table) + "." + QDBColumnName(column);
        }

        private static bool IsNullValue(object value)
        {
            return value == null || value is DBNull || (value is int i && i == NULL_Int) || (value is DateTime d && d == NULL_Date);
        }

        private static string Compare(DataColumn column, string op, object value)
        {
            if (value is DataColumn other)
                return QualifiedName(column) + " " + op + " " + QualifiedName(other);
            return QualifiedName(column) + " " + op + " " + ToSQLString(value);
        }

        /// <summary>Column equals value (or another column); a NULL value renders IS NULL.</summary>
        public static string ClauseEQ(DataColumn column, object value)
        {
            return IsNullValue(value) ? ClauseIsNull(column) : Compare(column, "=", value);
        }

        /// <summary>Column differs from value; a NULL value renders IS NOT NULL.</summary>
        public static string ClauseNE(DataColumn column, object value)
        {
            return IsNullValue(value) ? QualifiedName(column) + " IS NOT NULL" : Compare(column, "<>", value);
        }

        public static string ClauseGT(DataColumn column, object value)
        {
            return Compare(column, ">", value);
        }

        public static string ClauseLT(DataColumn column, object value)
        {
            return Compare(column, "<", value);
        }

        public static string ClauseIN<T>(DataColumn column, List<T> values)
        {
            return QualifiedName(column) + " IN (" + string.Join(", ", values.Select(v => ToSQLString(v))) + ")";
        }

        public static string ClauseIsNull(DataColumn column)
        {
            return QualifiedName(column) + " IS NULL";
        }

        /// <summary>The caller supplies the wildcards of the pattern.</summary>
        public static string ClauseLIKE(DataColumn column, string pattern)
        {
            return QualifiedName(column) + " LIKE " + ToSQLString(pattern);
        }

        /// <summary>A SET clause fragment; null renders NULL.</summary>
        public static string ClauseEQForUpdate(DataColumn column, object value)
        {
            return QDBColumnName(column) + " = " + ToSQLString(value);
        }

        /// <summary>The column padded on the left with zeros to its maximum length, so codes sort numerically.</summary>
        public static string QDBColumnNameWithLeadingZeros(DataColumn column)
        {
            int length = GetDataColumnMaxLength(column);
            return "substr('" + new string('0', length) + "' || " + QualifiedName(column) + ", -" + length + ")";
        }

        public static string StringToSQLStringWithLeadingZeros(string value, int length)
        {
            return ToSQLString((value ?? string.Empty).PadLeft(length, '0'));
        }

        public static int GetDataColumnMaxLength(DataColumn column)
        {
            return column.MaxLength;
        }

        /// <summary>Sets the Code and Name of a new user-table row; the name is the code unless keepName is set.</summary>
        public static void SetCodeAndName(DataRow row, string code, bool keepName)
        {
            row["Code"] = code;
            if (!keepName || row["Name"] is DBNull)
                row["Name"] = code;
        }

        /// <summary>Adds the value to the parameters of a statement and gives its name (@p0, @p1, ...).</summary>
        public static string Parameter(List<object> parameters, object value)
        {
            parameters.Add(value);
            return "@p" + (parameters.Count - 1);
        }

        /// <summary>Adds the values to the parameters and gives their names for an IN list ("@p0, @p1").</summary>
        public static string Parameters<T>(List<object> parameters, IEnumerable<T> values)
        {
            return string.Join(", ", values.Select(v => Parameter(parameters, v)));
        }

        /// <summary>
        /// Turns each @name of the SQL that the named parameters hold into a parameter of the
        /// statement (@p0, @p1, ...), whose value is added to values; other @names stay as they are.
        /// </summary>
        public static string NamedParameters(string sql, Dictionary<string, object> namedParameters, List<object> values)
        {
            return Regex.Replace(sql, @"@(\w+)", m => namedParameters.ContainsKey(m.Groups[1].Value) ? Parameter(values, namedParameters[m.Groups[1].Value]) : m.Value);
        }

        public static List<List<T>> SplitList<T>(List<T> list, int size)
        {
            var result = new List<List<T>>();
            for (int i = 0; i < list.Count; i += size)
                result.Add(list.GetRange(i, Math.Min(size, list.Count - i)));
            return result;
        }
    }
}
