using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Drafts of documents (ODRF).
    /// </summary>
    public class BoDocumentDraftsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoDocumentDraftsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// One page of the open drafts by document number, filtered as the open transfer requests are,
        /// and further to the drafted document type, to drafts with a line based on a document of the
        /// base type and to the transfer type, where these are given; with the count of all of them.
        /// </summary>
        public virtual Tuple<DocumentDraftDataTable, int> QueryOpen(int docNum, string warehouseFrom, string warehouseTo, int baseDocType, int docType, string transferType, int branchId, int maxCount, int pageNum)
        {
            var parameters = new List<object>();
            string filter = BxMobileLMSBOFactoryImpl.Me.GetInventoryTransferRequests(myTransaction).GetOpenFilter(parameters, docNum, warehouseFrom, warehouseTo, branchId);
            if (docType > 0)
                filter += " AND [ObjType] = " + BxCoreUtility.Parameter(parameters, docType);
            if (baseDocType > 0)
                filter += " AND EXISTS (SELECT 1 FROM [DRF1] WHERE [DRF1].[DocEntry] = [ODRF].[DocEntry] AND [DRF1].[BaseType] = " + BxCoreUtility.Parameter(parameters, baseDocType) + ")";
            if (!BxCoreUtility.IsEmpty(transferType))
                filter += " AND [TransferType] = " + BxCoreUtility.Parameter(parameters, transferType);

            return BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).QueryPage<DocumentDraftDataTable>(filter, parameters, "[DocNum]", pageNum, maxCount);
        }
    }
}
