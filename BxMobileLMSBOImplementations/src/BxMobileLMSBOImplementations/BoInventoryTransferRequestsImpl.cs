using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Inventory transfer requests (OWTQ).
    /// </summary>
    public class BoInventoryTransferRequestsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryTransferRequestsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The requests with the given entries (the pick lists' name for them), of the branch when one is given.</summary>
        public virtual InventoryTransferRequestDataTable QueryByAbsEntries(List<int> absEntries, int branchId)
        {
            return QueryByDocEntries(absEntries, branchId);
        }

        /// <summary>The requests with the given entries, of the branch when one is given.</summary>
        public virtual InventoryTransferRequestDataTable QueryByDocEntries(List<int> docEntries, int branchId)
        {
            var parameters = new List<object>();
            string filter = "[DocEntry] IN (" + BxCoreUtility.Parameters(parameters, docEntries) + ")" + GetBranchFilter(parameters, branchId);
            return myTransaction.QueryDataTableWithParameters<InventoryTransferRequestDataTable>("SELECT * FROM [OWTQ] WHERE " + filter, parameters.ToArray());
        }

        /// <summary>
        /// One page of the open requests by document number, with the given number, from and to
        /// warehouse and branch where these are given, and the count of all of them.
        /// </summary>
        public virtual Tuple<InventoryTransferRequestDataTable, int> QueryOpen(int docNum, string warehouseFrom, string warehouseTo, int branchId, int maxCount, int pageNum)
        {
            var parameters = new List<object>();
            return BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).QueryPage<InventoryTransferRequestDataTable>(
                GetOpenFilter(parameters, docNum, warehouseFrom, warehouseTo, branchId), parameters, "[DocNum]", pageNum, maxCount);
        }

        /// <summary>
        /// The filter of open transfer documents (requests and drafts, which share these columns): status
        /// open, and number, from warehouse (Filler), to warehouse and branch where these are given.
        /// </summary>
        public virtual string GetOpenFilter(List<object> parameters, int docNum, string warehouseFrom, string warehouseTo, int branchId)
        {
            string filter = "[DocStatus] = 'O'";
            if (docNum > 0)
                filter += " AND [DocNum] = " + BxCoreUtility.Parameter(parameters, docNum);
            if (!BxCoreUtility.IsEmpty(warehouseFrom))
                filter += " AND [Filler] = " + BxCoreUtility.Parameter(parameters, warehouseFrom);
            if (!BxCoreUtility.IsEmpty(warehouseTo))
                filter += " AND [ToWhsCode] = " + BxCoreUtility.Parameter(parameters, warehouseTo);
            return filter + GetBranchFilter(parameters, branchId);
        }

        /// <summary>" AND" the branch, when one is given and the company has business places; else empty.</summary>
        private string GetBranchFilter(List<object> parameters, int branchId)
        {
            if (branchId <= 0 || BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SkipBranchInConditions)
                return string.Empty;
            return " AND [BPLId] = " + BxCoreUtility.Parameter(parameters, branchId);
        }
    }
}
