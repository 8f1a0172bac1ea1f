using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using SAPbobsCOM;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts goods receipt POs through the DI API.
    /// </summary>
    public class BoGoodsReceiptPOsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoGoodsReceiptPOsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Posts one goods receipt PO without base documents for the heads of one supplier.
        /// </summary>
        /// <returns>The DocEntry of the goods receipt PO.</returns>
        public virtual int FreeGoodsReceiptPO_Post(List<MobileTransactionHeadRow> transactionHeadRows, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, int branchId)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oPurchaseDeliveryNotes, VVDocumentTypeEnum.itGoodsReceiptPO, transactionHeadRows, empID, userFields, branchId);
        }

        /// <summary>
        /// Posts one goods receipt PO for the heads of one supplier, its lines based on purchase orders or
        /// A/P reserve invoices, with the additional expenses given for its heads (keyed by head code; the
        /// caller leaves out those of web-based heads). With <paramref name="udfCopy"/> the user fields of the first base document
        /// are copied to the receipt; <paramref name="userFields"/> are written over them.
        /// </summary>
        /// <returns>The DocEntry of the goods receipt PO.</returns>
        public virtual int GoodsReceipt_PostForPurchaseOrderOrAPReserveInvoice(List<MobileTransactionHeadRow> transactionHeadRows, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, Dictionary<string, List<Dictionary<string, object>>> additionalExpenses, Dictionary<string, List<Dictionary<string, object>>> lineAdditionalExpenses, int branchId, bool udfCopy)
        {
            Dictionary<string, object> fields = userFields;
            MobileTransactionLineRow lineWithBaseDoc = transactionHeadRows.SelectMany(h => h.Lines).FirstOrDefault(BoPostingHelper.HasBaseDocument);
            if (udfCopy && lineWithBaseDoc != null)
            {
                fields = new Dictionary<string, object>();
                using (COMObjRef<Documents> baseDoc = new COMObjRef<Documents>(myTransaction, (BoObjectTypes)lineWithBaseDoc.BaseDocType))
                {
                    if (baseDoc.Obj.GetByKey(lineWithBaseDoc.BaseDocEntry))
                    {
                        for (int i = 0; i < baseDoc.Obj.UserFields.Fields.Count; i++)
                            fields[baseDoc.Obj.UserFields.Fields.Item(i).Name] = baseDoc.Obj.UserFields.Fields.Item(i).Value;
                    }
                }
                if (userFields != null)
                {
                    foreach (KeyValuePair<string, object> field in userFields)
                        fields[field.Key] = field.Value;
                }
            }

            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oPurchaseDeliveryNotes, VVDocumentTypeEnum.itGoodsReceiptPO, transactionHeadRows, empID, fields, branchId,
                additionalExpenses == null ? null : additionalExpenses.Values.SelectMany(e => e),
                lineAdditionalExpenses == null ? null : lineAdditionalExpenses.Values.SelectMany(e => e));
        }

        /// <summary>
        /// True when the head exists and none of its lines refers to a base document.
        /// </summary>
        public virtual bool IsFreeGRPO(string headCode)
        {
            MobileTransactionHeadRow head = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionHeads_GetForHeadCode(headCode, false, true, false);
            return head != null && !head.Lines.Any(BoPostingHelper.HasBaseDocument);
        }
    }
}
