using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using SAPbobsCOM;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Sales orders (ORDR), posted and updated through the DI API.
    /// </summary>
    public class BoSalesOrdersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoSalesOrdersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The sales orders with the given entries, of the branch when one is given.</summary>
        public virtual SalesOrdersDataTable QueryByDocEntries(List<int> docEntries, int branchId)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).QueryDocumentsByDocEntries<SalesOrdersDataTable>(docEntries, branchId);
        }

        /// <summary>
        /// Updates the sales order from the head: a line based on one of the order's lines rewrites that line,
        /// any other line is added to the order; the user fields are written. The order is recorded on the head.
        /// </summary>
        /// <returns>The DocEntry of the sales order.</returns>
        public virtual List<int> UpdateSOFromHeadCode(int docEntry, MobileTransactionHeadRow transactionHeadRow, int empId, Dictionary<string, object> userFields, int branchId)
        {
            using (COMObjRef<Documents> order = new COMObjRef<Documents>(myTransaction, BoObjectTypes.oOrders))
            {
                BoPostingHelper.ThrowIfFailed(myTransaction, order.Obj.GetByKey(docEntry) ? 0 : -1);
                BoPostingHelper.SetUserFields(order.Obj.UserFields, userFields);
                foreach (MobileTransactionLineRow line in transactionHeadRow.Lines)
                {
                    if (line.BaseDocType == VVDocumentTypeEnum.ist_SalesOrder && line.BaseDocEntry == docEntry && line.BaseDocLine >= 0 && line.BaseDocLine < order.Obj.Lines.Count)
                        order.Obj.Lines.SetCurrentLine(line.BaseDocLine);
                    else
                        order.Obj.Lines.Add();
                    BoPostingHelper.SetLine(order.Obj.Lines, line, null);
                }
                BoPostingHelper.ThrowIfFailed(myTransaction, order.Obj.Update());
            }
            BoPostingHelper.RecordOnHeads(myTransaction, docEntry, new List<MobileTransactionHeadRow> { transactionHeadRow }, VVDocumentTypeEnum.ist_SalesOrder);
            return new List<int> { docEntry };
        }

        /// <summary>
        /// Posts the head as one sales order, with the head's additional expenses unless it is a consignment.
        /// </summary>
        /// <returns>The DocEntry of the sales order.</returns>
        public virtual int Post(MobileTransactionHeadRow transactionHeadRow, int empId, bool isConsignmentHead, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oOrders, VVDocumentTypeEnum.ist_SalesOrder, new List<MobileTransactionHeadRow> { transactionHeadRow }, empId,
                userFields, branchId, isConsignmentHead ? null : headAdditionalExpenses);
        }
    }
}
