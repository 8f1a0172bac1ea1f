using System;
using BxDALInterfaces;

namespace BxDALforSBODIAPI
{
    /// <summary>
    /// Holds a DI API business object of the transaction's company and releases it on Dispose.
    /// </summary>
    public sealed class COMObjRef<T> : IDisposable where T : class
    {
        public COMObjRef(BxIDALTransaction transaction, SAPbobsCOM.BoObjectTypes objectType)
        {
            Obj = (T)((BxSBODITransaction)transaction).Company.GetBusinessObject(objectType);
        }

        public T Obj { get; private set; }

        public void Dispose()
        {
            Obj = null;
        }
    }
}
