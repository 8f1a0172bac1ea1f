using System;
using BxDALforADONET;
using BxDALInterfaces;

namespace BxDALforSBODIAPI
{
    /// <summary>
    /// A transaction that spans the company database and the DI API company of the session: SQL
    /// runs as in <see cref="BxADONETTransaction"/>, and Commit and Rollback end the company's
    /// transaction as well.
    /// </summary>
    public class BxSBODITransaction : BxADONETTransaction, BxISBODITransaction
    {
        public BxSBODITransaction(BxDBConnectionParams session, bool readOnly) : base(session, readOnly)
        {
            Company = new SAPbobsCOM.Company { CompanyDB = session.CompanyDB };
            if (Company.Connect() != 0)
                throw new Exception("***SBO***" + Company.GetLastErrorDescription());
            Company.StartTransaction();
        }

        public SAPbobsCOM.Company Company { get; }

        public override void Commit()
        {
            if (Company.InTransaction)
                Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
            base.Commit();
        }

        public override void Rollback()
        {
            if (Company.InTransaction)
                Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
            base.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                Company.Disconnect();
        }
    }
}
