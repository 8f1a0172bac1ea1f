/*
 * Declares the calls a handheld makes: two paged listings of open transfer requests and drafts,
 * answered as PagingResult, and reads of the lines of purchase orders, A/P reserve invoices and
 * production orders. Each call's BLRequestContext.AuthenticationContext is the key under which the
 * BLL finds the caller's session and transaction service.
 */
using System.Collections.Generic;
using BLServicesBaseInterfaces;
using BXMobileLMSData;
using BXMobileLMSData.Enums;

namespace BXMobileLMSServices
{
    /// <summary>
    /// The service that handheld clients call; every call carries the request context of a
    /// registered session.
    /// </summary>
    public interface ILMSServices
    {
        PagingResult GetOpenStockTransferRequests(BLRequestContext request, int docNum, string warehouseFrom, string warehouseTo, int employeeId, int branchId, int pageNum);

        PagingResult GetOpenDocumentDrafts(BLRequestContext request, int docNum, string warehouseFrom, string warehouseTo, int baseDocType, int docType,
            VVInventoryTransferType.VVInventoryTransferTypeEnum transferType, int branchId, int pageNum);

        List<PurchaseOrderLine> GetPurchaseOrderLines(BLRequestContext request, int docEntry);

        /// <summary>
        /// One line, found by its document and line number.
        /// </summary>
        PurchaseOrderLine GetPurchaseOrderLine(BLRequestContext request, int docEntry, int lineNumber);

        List<APReserveInvoiceLine> GetAPReserveInvoiceLines(BLRequestContext request, int docEntry);

        List<ProductionOrderLine> GetManualProductionOrderLines(BLRequestContext request, int docEntry, bool forReturn, bool forByProducts, int branchId);
    }
}
