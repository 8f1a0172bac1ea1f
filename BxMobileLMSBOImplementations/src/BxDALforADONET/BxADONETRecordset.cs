/*
 * Holds in memory the rows that GetRecordset already read, each a dictionary of field names to
 * values, and walks them with an index that starts at zero; a field can be read only while EoF is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BxDALInterfaces;
using BxLibCore;

namespace BxDALforADONET
{
    /// <summary>
    /// The rows of a statement, read in full when it ran; fields are found by name.
    /// </summary>
    internal class BxADONETRecordset : TxISQLRecordset
    {
        private readonly List<Dictionary<string, object>> myRows;
        private int myIndex;

        internal BxADONETRecordset(List<Dictionary<string, object>> rows)
        {
            myRows = rows;
        }

        public bool EoF => myIndex >= myRows.Count;

        public void MoveNext()
        {
            myIndex++;
        }

        public int GetFieldInt(string fieldName)
        {
            // Reading at EoF fails on the list index, and an unknown field name throws
            // KeyNotFoundException; DBNull becomes NULL_Int.
            object value = myRows[myIndex][fieldName];
            return value is DBNull ? BxCoreUtility.NULL_Int : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public string GetFieldString(string fieldName)
        {
            object value = myRows[myIndex][fieldName];
            return value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Nothing to release: the rows are already in memory.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
