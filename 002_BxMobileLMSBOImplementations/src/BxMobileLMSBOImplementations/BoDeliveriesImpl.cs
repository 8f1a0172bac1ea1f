using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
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

        public virtual void DeliveryPackages_Post(int deliveryDocEntry, int packageNumber, Dictionary<string, Dictionary<int, decimal>> itemsInPackages)
        {
            throw new NotImplementedException("issue 5");
        }

        public virtual int Delivery_PostForPickListOrCashAndCarry(MobileTransactionHeadRow transactionHeadRow, int empId, bool isConsignmentHead, bool isReserveInvoice, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId, bool backOrderLMS, bool udfDisableForDocTypeWTQ, bool udfDisableForDocTypeARAndSTS)
        {
            throw new NotImplementedException("issue 5");
        }

        public virtual int Delivery_PostForSalesOrderOrARReserveInvoice(MobileTransactionHeadRow transactionHeadRow, int empID, bool isConsignmentHead, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, int branchId, bool udfDisableForDocTypeRIN_OR_DLN, bool udfDisableForDocTypeARAndSTS)
        {
            throw new NotImplementedException("issue 5");
        }
    }
}
