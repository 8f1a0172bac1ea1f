using System;
using System.Data;

namespace BxDALInterfaces
{
    /// <summary>
    /// A unit of work on the company database. Disposing it without Commit rolls it back;
    /// Rollback after Commit does nothing.
    /// </summary>
    public interface BxIDALTransaction : IDisposable
    {
        /// <summary>Runs a full SELECT and loads its fields into the typed table by column name (a plain DataTable takes every field).</summary>
        T QueryDataTable<T>(string sql) where T : DataTable, new();

        /// <summary>Reads the table's rows that match the filter, in the given order; either may be null.</summary>
        T QueryDataTable<T>(string filter, string orderBy) where T : DataTable, new();

        /// <summary>As the filter form, reading at most maxRows rows.</summary>
        T QueryDataTable<T>(string filter, string orderBy, int maxRows) where T : DataTable, new();

        /// <summary>Runs a full SELECT whose values are given as parameters @p0, @p1, ...</summary>
        T QueryDataTableWithParameters<T>(string sql, params object[] parameters) where T : DataTable, new();

        /// <summary>Runs a statement (also UPDATE or DELETE) and returns its rows; values may be given as @p0, @p1, ...</summary>
        TxISQLRecordset GetRecordset(string sql, params object[] parameters);

        void InsertDataRow(DataRow row);

        /// <summary>Writes the row back by its primary key.</summary>
        void UpdateDataRow(DataRow row);

        /// <summary>Deletes from the database the rows that the table holds.</summary>
        void DeleteUserTable(DataTable table);

        void Commit();

        void Rollback();
    }
}
