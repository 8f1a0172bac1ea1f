using System;
using System.Collections.Generic;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBusinessLogicTransactions
{
    /// <summary>
    /// The service that callers use with a session: every call opens the transactions it needs on
    /// the session's company database (and DI API company).
    /// </summary>
    public partial class BxMobileLMSBusinessTransactions
    {
        /// <summary>Gives the codes of new rows, inside the transaction that is open when it is asked.</summary>
        protected readonly BxADONETSequenceService mySequenceService;

        public BxMobileLMSBusinessTransactions()
        {
            mySequenceService = new BxADONETSequenceService();
        }

        /// <summary>How long the last posting loop of InventoryTransfers_PostForSalesOrders took.</summary>
        public string DIUpdateTime { get; set; }

        public virtual BxADONETSequenceService GetSequenceService()
        {
            return mySequenceService;
        }

        public virtual BxIDALTransaction StartReadOnlyTransaction(BxDBConnectionParams session)
        {
            return new BxADONETTransaction(session, true);
        }

        public virtual BxIDALTransaction StartReadWriteTransaction(BxDBConnectionParams session)
        {
            return new BxADONETTransaction(session, false);
        }

        /// <summary>A transaction on the company database and the session's DI API company.</summary>
        public virtual BxISBODITransaction StartSBODITransaction(BxDBConnectionParams session, bool readOnly)
        {
            return new BxSBODITransaction(session, readOnly);
        }

        public virtual Dictionary<string, int> UserQueries_GetDocumentCreationTypesForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empID, string terminalID)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual Dictionary<string, int> UserQueries_GetDocumentCreationTypesForHeadCodes(BxDBConnectionParams session, List<MobileTransactionHeadRow> headRows, int empId, string terminalId)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual Dictionary<string, List<MobileTransactionHeadRow>> GetTransactionHeadRowsGroupedByCardCodeAndSetToPending(BxDBConnectionParams session, List<string> headCodes)
        {
            throw new NotImplementedException("issue 4");
        }

        protected virtual bool MakeUserFriendlierSAPMessage(Exception ex, BxISBODITransaction sboTx, int branchId)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual SBOAdministrationRow SBOAdministrationGet(BxDBConnectionParams session)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual List<Dictionary<string, object>> UserQueryExecute(BxIDALTransaction tx, string queryName, string queryGroup, Dictionary<string, object> parameters, Dictionary<string, string> replacements)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
