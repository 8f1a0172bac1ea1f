using System;

namespace BxDALInterfaces
{
    /// <summary>
    /// Forward reading over the rows of a statement. A NULL field reads as null or NULL_Int.
    /// </summary>
    public interface TxISQLRecordset : IDisposable
    {
        bool EoF { get; }

        void MoveNext();

        int GetFieldInt(string fieldName);

        string GetFieldString(string fieldName);
    }
}
