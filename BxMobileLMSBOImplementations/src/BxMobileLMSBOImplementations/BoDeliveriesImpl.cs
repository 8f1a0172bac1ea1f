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
    /// Posts deliveries and delivery packages through the DI API.
    /// </summary>
    public class BoDeliveriesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoDeliveriesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Writes packages 1 to <paramref name="packageNumber"/> onto the delivery; each package holds the
        /// items whose quantities (by package number, per item code in <paramref name="itemsInPackages"/>) name it.
        /// </summary>
        public virtual void DeliveryPackages_Post(int deliveryDocEntry, int packageNumber, Dictionary<string, Dictionary<int, decimal>> itemsInPackages)
        {
            using (COMObjRef<Documents> delivery = new COMObjRef<Documents>(myTransaction, BoObjectTypes.oDeliveryNotes))
            {
                delivery.Obj.GetByKey(deliveryDocEntry);
                DocumentPackages packages = delivery.Obj.Packages;
                for (int number = 1; number <= packageNumber; number++)
                {
                    if (number > 1)
                        packages.Add();
                    packages.Number = number;
                    int itemCount = 0;
                    foreach (KeyValuePair<string, Dictionary<int, decimal>> item in itemsInPackages.Where(i => i.Value.ContainsKey(number)))
                    {
                        if (itemCount++ > 0)
                            packages.Items.Add();
                        packages.Items.ItemCode = item.Key;
                        packages.Items.Quantity = (double)item.Value[number];
                    }
                }
                BoPostingHelper.ThrowIfFailed(myTransaction, delivery.Obj.Update());
            }
        }

        /// <summary>
        /// Posts the head (from a pick list or cash-and-carry) as one delivery, its lines linked to their
        /// base documents, with the head's additional expenses unless it is a consignment. When the company
        /// allows no back orders (<paramref name="backOrderLMS"/> false) the base sales orders are closed after
        /// the delivery; A/R reserve invoices (<paramref name="isReserveInvoice"/>) are left as they are. The user
        /// fields are not written when <paramref name="udfDisableForDocTypeARAndSTS"/> disables them for A/R
        /// documents (<paramref name="udfDisableForDocTypeWTQ"/> names transfer requests, not deliveries).
        /// </summary>
        /// <returns>The DocEntry of the delivery.</returns>
        public virtual int Delivery_PostForPickListOrCashAndCarry(MobileTransactionHeadRow transactionHeadRow, int empId, bool isConsignmentHead, bool isReserveInvoice, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId, bool backOrderLMS, bool udfDisableForDocTypeWTQ, bool udfDisableForDocTypeARAndSTS)
        {
            List<MobileTransactionHeadRow> heads = new List<MobileTransactionHeadRow> { transactionHeadRow };
            int docEntry = BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oDeliveryNotes, VVDocumentTypeEnum.itDeliveryNote, heads, empId,
                udfDisableForDocTypeARAndSTS ? null : userFields, branchId, isConsignmentHead ? null : headAdditionalExpenses);
            if (!backOrderLMS && !isReserveInvoice)
                BoPostingHelper.CloseBaseDocuments(myTransaction, heads, VVDocumentTypeEnum.ist_SalesOrder, BoObjectTypes.oOrders);
            return docEntry;
        }

        /// <summary>
        /// Posts the head as one delivery, its lines based on sales orders or A/R reserve invoices, with the
        /// head's additional expenses unless it is a consignment. The user fields are not written when either
        /// flag disables them for deliveries (DLN) or A/R documents.
        /// </summary>
        /// <returns>The DocEntry of the delivery.</returns>
        public virtual int Delivery_PostForSalesOrderOrARReserveInvoice(MobileTransactionHeadRow transactionHeadRow, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId, bool udfDisableForDocTypeRIN_OR_DLN, bool udfDisableForDocTypeARAndSTS)
        {
            return BoPostingHelper.PostDocument(myTransaction, BoObjectTypes.oDeliveryNotes, VVDocumentTypeEnum.itDeliveryNote, new List<MobileTransactionHeadRow> { transactionHeadRow }, empID,
                udfDisableForDocTypeRIN_OR_DLN || udfDisableForDocTypeARAndSTS ? null : userFields, branchId, isConsignmentHead ? null : headAdditionalExpenses);
        }
    }
}
