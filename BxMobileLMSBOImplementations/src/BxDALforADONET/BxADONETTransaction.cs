/*
 * Wraps one SQLite connection and one transaction per instance, opened in the constructor and
 * ended by Commit, Rollback or Dispose. Each open instance is listed per thread, so the sequence
 * service can find the transaction it must write through without being handed it. Reads go through
 * Fill, which maps reader fields onto a DataTable's columns by name and converts each value with
 * FromDBValue. Writes build INSERT, UPDATE and DELETE statements from the table's columns, marked
 * Key or Transient in ExtendedProperties, and pass every value through ToDBValue as an @p
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using Microsoft.Data.Sqlite;

namespace BxDALforADONET
{
    /// <summary>
    /// A transaction on the company database (SQLite through ADO.NET). A read-only transaction
    /// starts deferred, a read-write one takes the write lock at once. Typed tables are filled by
    /// column name; rows are written by their key columns, leaving out transient columns.
    /// </summary>
    public class BxADONETTransaction : BxIDALTransaction
    {
        /// <summary>
        /// A thread-static field is initialised inline only on the first thread, so
        /// OpenTransactions creates the list lazily on each thread instead.
        /// </summary>
        [ThreadStatic]
        private static List<BxADONETTransaction> ourOpenTransactions;

        private readonly SqliteConnection myConnection;
        private readonly SqliteTransaction myTransaction;
        /// <summary>
        /// Set once Commit or Rollback has run, so that the other one, and the Rollback in Dispose,
        /// then do nothing.
        /// </summary>
        private bool myEnded;

        public BxADONETTransaction(BxDBConnectionParams session, bool readOnly)
        {
            // A value containing '=' is used as a full connection string; any other is taken as a
            // database file, e.g. company.db becomes Data Source=company.db.
            myConnection = new SqliteConnection(session.ConnectionString.Contains("=") ? session.ConnectionString : "Data Source=" + session.ConnectionString);
            myConnection.Open();
            using (SqliteCommand pragma = myConnection.CreateCommand())
            {
                // WAL mode lets readers on other connections go on while one connection writes.
                pragma.CommandText = "PRAGMA journal_mode=WAL";
                pragma.ExecuteNonQuery();
            }
            // The argument is Microsoft.Data.Sqlite's deferred flag: a read-write transaction
            // begins IMMEDIATE, so a competing writer is met at the start rather than at the first
            // write.
            myTransaction = myConnection.BeginTransaction(readOnly);
            IsReadOnly = readOnly;
            // Stays listed until Dispose removes it; Current picks from this list.
            OpenTransactions.Add(this);
        }

        public bool IsReadOnly { get; }

        private static List<BxADONETTransaction> OpenTransactions => ourOpenTransactions ?? (ourOpenTransactions = new List<BxADONETTransaction>());

        /// <summary>The innermost open read-write transaction of this thread, else the innermost open one.</summary>
        internal static BxADONETTransaction Current =>
            OpenTransactions.LastOrDefault(t => !t.IsReadOnly) ?? OpenTransactions.LastOrDefault();

        public T QueryDataTable<T>(string sql) where T : DataTable, new()
        {
            return Fill(new T(), sql, new object[0]);
        }

        public T QueryDataTable<T>(string filter, string orderBy) where T : DataTable, new()
        {
            return QueryDataTable<T>(filter, orderBy, 0);
        }

        public T QueryDataTable<T>(string filter, string orderBy, int maxRows) where T : DataTable, new()
        {
            T table = new T();
            // Example: filter DocEntry = 5, orderBy LineNum and maxRows 10 give SELECT * FROM [T]
            // WHERE DocEntry = 5 ORDER BY LineNum LIMIT 10, T being the typed table's TableName.
            // Filter and orderBy are inserted as written, and a maxRows of zero or less leaves out
            // LIMIT.
            string sql = "SELECT * FROM [" + table.TableName + "]"
                + (BxCoreUtility.IsEmpty(filter) ? "" : " WHERE " + filter)
                + (BxCoreUtility.IsEmpty(orderBy) ? "" : " ORDER BY " + orderBy)
                + (maxRows > 0 ? " LIMIT " + maxRows : "");
            return Fill(table, sql, new object[0]);
        }

        public T QueryDataTableWithParameters<T>(string sql, params object[] parameters) where T : DataTable, new()
        {
            return Fill(new T(), sql, parameters);
        }

        public TxISQLRecordset GetRecordset(string sql, params object[] parameters)
        {
            // All rows are read and the reader is closed before returning, so the recordset holds
            // no open command, and a statement such as UPDATE ... RETURNING has fully run.
            var rows = new List<Dictionary<string, object>>();
            using (SqliteCommand command = CreateCommand(sql, parameters))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Field names match ignoring case; TryAdd keeps the first of any names that a
                    // join repeats.
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row.TryAdd(reader.GetName(i), reader.GetValue(i));
                    rows.Add(row);
                }
            }
            return new BxADONETRecordset(rows);
        }

        public void InsertDataRow(DataRow row)
        {
            List<DataColumn> columns = StoredColumns(row.Table).ToList();
            // Example: stored columns Code and Name give INSERT INTO [T] ([Code], [Name]) VALUES
            // (@p0, @p1); transient columns are left out, and CreateCommand turns each value into
            // its database form.
            string sql = "INSERT INTO [" + row.Table.TableName + "] (" + string.Join(", ", columns.Select(c => "[" + c.ColumnName + "]"))
                + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            Execute(sql, columns.Select(c => row[c]).ToArray());
        }

        public void UpdateDataRow(DataRow row)
        {
            List<DataColumn> values = StoredColumns(row.Table).Where(c => !IsKey(c)).ToList();
            // Key columns are taken from all columns, transient or not; at least one is needed, or
            // the statement ends in a bare WHERE that SQLite rejects.
            List<DataColumn> keys = KeyColumns(row.Table);
            // Example: Code marked Key, with Name and Qty, gives UPDATE [T] SET [Name] = @p0,
            // [Qty] = @p1 WHERE [Code] = @p2. Value parameters are numbered first and keys after
            // them, the same order in which the values and keys are joined below.
            string sql = "UPDATE [" + row.Table.TableName + "] SET " + string.Join(", ", values.Select((c, i) => "[" + c.ColumnName + "] = @p" + i))
                + " WHERE " + string.Join(" AND ", keys.Select((c, i) => "[" + c.ColumnName + "] = @p" + (values.Count + i)));
            Execute(sql, values.Concat(keys).Select(c => row[c]).ToArray());
        }

        public void DeleteUserTable(DataTable table)
        {
            List<DataColumn> keys = KeyColumns(table);
            string sql = "DELETE FROM [" + table.TableName + "] WHERE " + string.Join(" AND ", keys.Select((c, i) => "[" + c.ColumnName + "] = @p" + i));
            // Rows marked Deleted are skipped, since reading their values throws; each remaining
            // row runs its own DELETE by key, and the DataTable keeps its rows.
            foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                Execute(sql, keys.Select(c => row[c]).ToArray());
        }

        public virtual void Commit()
        {
            if (myEnded)
                return;
            myTransaction.Commit();
            myEnded = true;
        }

        public virtual void Rollback()
        {
            if (myEnded)
                return;
            myTransaction.Rollback();
            myEnded = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Rolls back unless Commit ran, then frees the connection and drops this instance from
            // the thread's list, so Current no longer returns it.
            Rollback();
            myTransaction.Dispose();
            myConnection.Dispose();
            OpenTransactions.Remove(this);
        }

        private static bool IsKey(DataColumn column)
        {
            // A column is a key when its ExtendedProperties hold the name Key, whatever the value.
            return column.ExtendedProperties.ContainsKey("Key");
        }

        private static List<DataColumn> KeyColumns(DataTable table)
        {
            return table.Columns.Cast<DataColumn>().Where(IsKey).ToList();
        }

        /// <summary>The columns that the database holds: all but the transient ones.</summary>
        private static IEnumerable<DataColumn> StoredColumns(DataTable table)
        {
            return table.Columns.Cast<DataColumn>().Where(c => !c.ExtendedProperties.ContainsKey("Transient"));
        }

        private void Execute(string sql, object[] parameters)
        {
            using (SqliteCommand command = CreateCommand(sql, parameters))
                command.ExecuteNonQuery();
        }

        private SqliteCommand CreateCommand(string sql, object[] parameters)
        {
            SqliteCommand command = myConnection.CreateCommand();
            command.Transaction = myTransaction;
            command.CommandText = sql;
            // Parameters are named by position, @p0 for the first, matching the placeholders that
            // the statements above build.
            for (int i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("@p" + i, ToDBValue(parameters[i]));
            return command;
        }

        private T Fill<T>(T table, string sql, object[] parameters) where T : DataTable
        {
            using (SqliteCommand command = CreateCommand(sql, parameters))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                // A field fills the column of its name; when a join repeats a name, the first field wins.
                // A table without columns (a plain DataTable) takes every field as it comes.
                bool untyped = table.Columns.Count == 0;
                // Indexed by reader ordinal; an entry stays null for a field that has no column,
                // or whose column an earlier field already took, and that field is then skipped.
                var columns = new DataColumn[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // In a typed table a field with no column of its name is dropped; in an
                    // untyped one each new name adds a column of type object.
                    DataColumn column = table.Columns[reader.GetName(i)] ?? (untyped ? table.Columns.Add(reader.GetName(i), typeof(object)) : null);
                    if (column != null && !columns.Contains(column))
                        columns[i] = column;
                }
                while (reader.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] != null)
                            row[columns[i]] = FromDBValue(reader.GetValue(i), columns[i].DataType);
                    }
                    table.Rows.Add(row);
                }
            }
            // Marks the loaded rows Unchanged, so they do not count as added and later edits are
            // tracked against what was read.
            table.AcceptChanges();
            return table;
        }

        /// <summary>The value as the database stores it: bools as Y/N, dates as ISO text, NULL_Int and NULL_Date as NULL.</summary>
        internal static object ToDBValue(object value)
        {
            switch (value)
            {
                case null:
                    return DBNull.Value;
                // Y and N are the texts that FromDBValue reads back as true and false.
                case bool b:
                    return b ? "Y" : "N";
                case DateTime d:
                    // Dates are stored as text in BxCoreUtility.DateFormat, which FromDBValue
                    // parses back.
                    return d == BxCoreUtility.NULL_Date ? (object)DBNull.Value : d.ToString(BxCoreUtility.DateFormat, CultureInfo.InvariantCulture);
                // A boxed enum does not match int, so it reaches the Enum case and is written as
                // its number.
                case int i:
                    return i == BxCoreUtility.NULL_Int ? (object)DBNull.Value : i;
                case decimal m:
                    // SQLite has no decimal type, so decimals are stored as REAL, e.g. 2.5m as
                    // 2.5.
                    return (double)m;
                case BxTime t:
                    return t.ToInt();
                case Enum e:
                    return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        private static object FromDBValue(object value, Type type)
        {
            // DBNull stays DBNull, and object columns take the value unconverted.
            if (value is DBNull || type == typeof(object))
                return value;
            if (type == typeof(bool))
                return value is string s ? s == "Y" || s == "y" || s == "1" : Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(DateTime))
                return value is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            // Other types are converted directly, e.g. SQLite's 64-bit integer 5 becomes 5 in an
            // int column, and a REAL 2.5 becomes 2.5m in a decimal column.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
