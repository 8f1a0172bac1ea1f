using System;
using System.Collections.Generic;
using BxDALInterfaces;
using Microsoft.Data.Sqlite;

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
            return GetQueryText(session, queryName) != null;
        }

        /// <summary>Runs the user query with the parameters; an unknown query gives an empty result.</summary>
        public virtual TxUserQueryResult UserQueries_ExecuteGeneral(BxDBConnectionParams session, string queryName, Dictionary<string, object> parameters)
        {
            var result = new TxUserQueryResult();
            string sql = GetQueryText(session, queryName);
            if (sql == null)
                return result;

            using (SqliteConnection connection = Open(session))
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (KeyValuePair<string, object> parameter in parameters)
                    command.Parameters.AddWithValue("@" + parameter.Key, parameter.Value ?? DBNull.Value);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        result.FieldNames.Add(reader.GetName(i));
                    while (reader.Read())
                    {
                        var row = new List<object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            row.Add(reader.IsDBNull(i) ? null : reader.GetValue(i));
                        result.Rows.Add(row);
                    }
                }
            }
            return result;
        }

        /// <summary>The text of the user query of that name, or null.</summary>
        private static string GetQueryText(BxDBConnectionParams session, string queryName)
        {
            using (SqliteConnection connection = Open(session))
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT [QString] FROM [OUQR] WHERE [QName] = @name";
                command.Parameters.AddWithValue("@name", queryName);
                return command.ExecuteScalar() as string;
            }
        }

        /// <summary>A connection to the session's company database (a connection string or a database file).</summary>
        private static SqliteConnection Open(BxDBConnectionParams session)
        {
            var connection = new SqliteConnection(session.ConnectionString.Contains("=") ? session.ConnectionString : "Data Source=" + session.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
