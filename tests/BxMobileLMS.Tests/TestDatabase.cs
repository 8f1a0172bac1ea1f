using System;
using System.IO;
using BxDALforADONET;
using BxDALInterfaces;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BxMobileLMS.Tests
{
    /// <summary>
    /// A fresh company database made from the schema file, with a session (and a DI company of its
    /// own) pointing at it.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly string myFile = Path.Combine(Path.GetTempPath(), "bxmobilelms-" + Guid.NewGuid().ToString("N") + ".db");

        public TestDatabase()
        {
            Session = new BxDBConnectionParams { ConnectionString = "Data Source=" + myFile, CompanyDB = "Company" + Guid.NewGuid().ToString("N") };
            using (var connection = new SqliteConnection(Session.ConnectionString))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BxMobileLMSSchema.sql"));
                    command.ExecuteNonQuery();
                }
            }
        }

        public BxDBConnectionParams Session { get; }

        /// <summary>Runs a statement in a committed transaction of its own; values are @p0, @p1, ...</summary>
        public void Execute(string sql, params object[] parameters)
        {
            using (var tx = new BxADONETTransaction(Session, false))
            {
                tx.GetRecordset(sql, parameters).Dispose();
                tx.Commit();
            }
        }

        public void Setting(string code, string value)
        {
            Execute("INSERT OR REPLACE INTO [Settings] ([Code], [Value]) VALUES (@p0, @p1)", code, value);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            foreach (string file in new[] { myFile, myFile + "-wal", myFile + "-shm" })
                File.Delete(file);
        }
    }
}
