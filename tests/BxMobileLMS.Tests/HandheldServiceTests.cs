/*
 * Drives the handheld service class against a TestDatabase. Helpers insert items, stock and
 * warehouse documents straight into the business tables, and Prepare records mobile transactions
 * against base document lines through the business object the program uses. The tests then call
 * the service and check what it reports. Register must run first, because the service finds its
 * session and business-transaction object under the request's AuthenticationContext. Settings
 * written with db.Setting are read during the next service call, so a test can change one midway
 * and call again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLServicesBaseInterfaces;
using BxDALforADONET;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using BXMobileLMSData;
using BXMobileLMSData.Enums;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;
using Service = BXMobileLMSBLL.BXMobileLMSBLL;

namespace BxMobileLMS.Tests
{
    /// <summary>The service for handheld clients (BXMobileLMSBLL): transfer requests, drafts, order lines. Documents use DocEntry 7000-7999.</summary>
    public class HandheldServiceTests
    {
        /// <summary>
        /// The service looks up a saved query in OUQR under this name; when the row exists, that
        /// query chooses the transfer requests.
        /// </summary>
        private const string CustomQuery = "bx_mobile_wh9_stocktransferrequest_query_custom";

        /// <summary>
        /// One request context shared by all tests; its ContextUser 5 is the employee that counts
        /// as the current user in the per-user quantities below.
        /// </summary>
        private static readonly BLRequestContext Request = new BLRequestContext { AuthenticationContext = "ctx", ContextUser = "5" };

        /// <summary>
        /// Both the session and the business-transaction object are stored under the request's
        /// context key, where the service looks them up.
        /// </summary>
        private static Service Register(TestDatabase db)
        {
            var service = new Service();
            service.Sessions[Request.AuthenticationContext] = db.Session;
            service.FensanixScanBLLs[Request.AuthenticationContext] = new BxMobileLMSBusinessTransactions();
            return service;
        }

        private static void Item(TestDatabase db, string code, bool inventory = true)
        {
            // Batch and serial management are off; the inventory flag sets InvntItem, which the
            // production tests use for a non-inventory line.
            db.Execute("INSERT INTO [OITM] ([ItemCode], [ItemName], [ManBtchNum], [ManSerNum], [InvntItem]) VALUES (@p0, @p0, 'N', 'N', @p1)", code, inventory ? "Y" : "N");
        }

        private static void Stock(TestDatabase db, string item, string warehouse, decimal onHand)
        {
            db.Execute("INSERT INTO [OITW] ([ItemCode], [WhsCode], [OnHand]) VALUES (@p0, @p1, @p2)", item, warehouse, onHand);
        }

        /// <summary>A transfer request (OWTQ) or draft (ODRF) head.</summary>
        private static void Transfer(TestDatabase db, string table, int docEntry, string from, string to, string status = "O")
        {
            // DocNum is DocEntry minus 7000, so 7002 gets document number 2, which is how a later
            // test finds it by number.
            db.Execute("INSERT INTO [" + table + "] ([DocEntry], [DocNum], [DocStatus], [Filler], [ToWhsCode]) VALUES (@p0, @p0 - 7000, @p1, @p2, @p3)", docEntry, status, from, to);
        }

        /// <summary>A document line; its from warehouse where the table has one.</summary>
        private static void Line(TestDatabase db, string table, int docEntry, int lineNum, string item, string warehouse, decimal openQty, string status = "O", decimal perUnit = 1)
        {
            // Transfer request and draft lines keep the from warehouse in FromWhsCod; the other
            // line tables use WhsCode.
            string fromColumn = table == "WTQ1" || table == "DRF1" ? "[FromWhsCod]" : "[WhsCode]";
            db.Execute("INSERT INTO [" + table + "] ([DocEntry], [LineNum], [ItemCode], " + fromColumn + ", [OpenQty], [LineStatus], [NumPerMsr]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                docEntry, lineNum, item, warehouse, openQty, status, perUnit);
        }

        private static void ProductionLine(TestDatabase db, int lineNum, string item, string issueType, decimal planned, decimal issued)
        {
            db.Execute("INSERT INTO [WOR1] ([DocEntry], [LineNum], [ItemCode], [wareHouse], [IssueType], [ItemType], [PlannedQty], [IssuedQty]) VALUES (7401, @p0, @p1, 'W1', @p2, 4, @p3, @p4)",
                lineNum, item, issueType, planned, issued);
        }

        /// <summary>Prepares an entry against a base document line as the program does.</summary>
        private static void Prepare(TestDatabase db, VVDocumentTypeEnum baseDocType, VVDocumentTypeEnum docType, int baseDocEntry, int baseDocLine, string item, decimal quantity, int employee = 5)
        {
            // Builds head, lines and entries in one transaction and commits it, so the service,
            // working on the same session, sees the entries.
            var seq = new BxADONETSequenceService();
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                BoMobileTransactionsImpl transactions = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx);
                var p = new MobileTransactionParameters
                {
                    BaseDocType = baseDocType, DocType = docType, BaseDocEntry = baseDocEntry, BaseDocLine = baseDocLine, ItemCode = item,
                    WarehouseCode = "W1", Quantity = quantity, ItemPerMsr = 1, EmployeeID = employee, DocDate = DateTime.Today, IsSimpleAddMode = true
                };
                var list = new List<MobileTransactionParameters> { p };
                string headCode = transactions.PrepareMobileTransactionHead(p, seq);
                // The head code feeds the lines step, and the line codes it returns feed the
                // entries step; list is passed by ref, so the entries step gets whatever list the
                // lines step leaves.
                transactions.PrepareMobileTransactionEntries(list, transactions.PrepareMobileTransactionLines(ref list, headCode, seq), seq);
                tx.Commit();
            }
        }

        /// <summary>Requests 7001-7003 open from W1 (7001 with stock on its line), 7004 closed, 7005 from W8.</summary>
        private static void TransferRequests(TestDatabase db)
        {
            Item(db, "A");
            Stock(db, "A", "W1", 5);
            Transfer(db, "OWTQ", 7001, "W1", "W2");
            Transfer(db, "OWTQ", 7002, "W1", "W3");
            Transfer(db, "OWTQ", 7003, "W1", "W2");
            Transfer(db, "OWTQ", 7004, "W1", "W2", "C");
            Transfer(db, "OWTQ", 7005, "W8", "W2");
            // Only 7001 has an open line in W1, where 5 of A covers its 2. The 7002 line draws
            // from W9, which has no stock, and the 7003 line is closed.
            Line(db, "WTQ1", 7001, 0, "A", "W1", 2);
            Line(db, "WTQ1", 7002, 0, "A", "W9", 2);
            Line(db, "WTQ1", 7003, 0, "A", "W1", 2, "C");
        }

        [Fact]
        public void OpenStockTransferRequestsComeInPagesWithTheirTotalAndStock()
        {
            using (var db = new TestDatabase())
            {
                TransferRequests(db);
                // Two rows per page, while the total still counts every match.
                db.Setting("BXMMNDTD", "2");
                Service service = Register(db);

                // The arguments are document number 0, from W1, no to warehouse, employee 9,
                // branch 0 and page 1. 7004 is closed and 7005 leaves from W8, so 7001 to 7003
                // match.
                PagingResult page = service.GetOpenStockTransferRequests(Request, 0, "W1", null, 9, 0, 1);
                Assert.Equal(3, page.TotalResultCount);
                Assert.Equal(new[] { 7001, 7002 }, page.StockTransferRequests.Select(r => r.DocEntry));
                // Only 7001 reports stock; 7002 has a line, but nothing is held in its warehouse.
                Assert.Equal(new[] { true, false }, page.StockTransferRequests.Select(r => r.AvailableStocksInWarehouseForLines));

                page = service.GetOpenStockTransferRequests(Request, 0, "W1", null, 9, 0, 2);
                Assert.Equal(3, page.TotalResultCount);
                // 7003 is open, but its only line is closed, so no line has stock to report.
                Assert.False(page.StockTransferRequests.Single(r => r.DocEntry == 7003).AvailableStocksInWarehouseForLines);

                // Filtering on to warehouse W2, the first page of two holds 7001 and 7003.
                Assert.Equal(new[] { 7001, 7003 }, service.GetOpenStockTransferRequests(Request, 0, null, "W2", 9, 0, 1).StockTransferRequests.Select(r => r.DocEntry));
                // Document number 2 is DocEntry 7002 under the Transfer helper's numbering.
                Assert.Equal(7002, service.GetOpenStockTransferRequests(Request, 2, null, null, 9, 0, 1).StockTransferRequests.Single().DocEntry);

                // A branch counts only where the company has business places.
                db.Execute("UPDATE [OWTQ] SET [BPLId] = CASE WHEN [DocEntry] = 7002 THEN 1 ELSE 2 END");
                // With no OBPL rows the branch argument is ignored, so the four open requests
                // 7001, 7002, 7003 and 7005 all count.
                Assert.Equal(4, service.GetOpenStockTransferRequests(Request, 0, null, null, 9, 1, 1).TotalResultCount);
                db.Execute("INSERT INTO [OBPL] ([BPLId], [BPLName]) VALUES (1, 'One')");
                // Once a business place exists, branch 1 keeps only 7002.
                Assert.Equal(7002, service.GetOpenStockTransferRequests(Request, 0, null, null, 9, 1, 1).StockTransferRequests.Single().DocEntry);
            }
        }

        [Fact]
        public void TheCustomQueryChoosesTheRequestsAndTheirOrder()
        {
            using (var db = new TestDatabase())
            {
                TransferRequests(db);
                // The saved query takes the from warehouse and employee as parameters, returns
                // rows only for employee 9, and orders them by number, highest first.
                db.Execute("INSERT INTO [OUQR] ([IntrnalKey], [QName], [QString]) VALUES (1, @p0, @p1)", CustomQuery,
                    "SELECT [DocNum], [DocEntry] FROM [OWTQ] WHERE [Filler] = @WarehouseFrom AND @EmployeeNo = 9 ORDER BY [DocNum] DESC");
                Service service = Register(db);

                PagingResult result = service.GetOpenStockTransferRequests(Request, 0, "W1", null, 9, 0, 1);
                // The saved query's rows and order are used as given, so closed 7004 appears and
                // the list runs from 7004 down.
                Assert.Equal(new[] { 7004, 7003, 7002, 7001 }, result.StockTransferRequests.Select(r => r.DocEntry));
                Assert.Equal(new[] { false, false, false, true }, result.StockTransferRequests.Select(r => r.AvailableStocksInWarehouseForLines));
                // No total is counted when the saved query is used.
                Assert.Equal(0, result.TotalResultCount);

                // Employee 8 makes the saved query return nothing, and the service then answers
                // null, not an empty page.
                Assert.Null(service.GetOpenStockTransferRequests(Request, 0, "W1", null, 8, 0, 1));
            }
        }

        [Fact]
        public void OpenDraftsKeepToTheirTypeBaseTypeAndTransferType()
        {
            using (var db = new TestDatabase())
            {
                Item(db, "A");
                Stock(db, "A", "W1", 1);
                Transfer(db, "ODRF", 7101, "W1", "W2");
                Transfer(db, "ODRF", 7102, "W1", "W2");
                Transfer(db, "ODRF", 7103, "W1", "W2");
                // 7103 gets a different ObjType from the other two, and only 7102 is a bin
                // transfer.
                db.Execute("UPDATE [ODRF] SET [ObjType] = CASE WHEN [DocEntry] = 7103 THEN 59 ELSE 67 END, [TransferType] = CASE WHEN [DocEntry] = 7102 THEN 'Bin' ELSE 'Warehouse' END");
                Line(db, "DRF1", 7101, 0, "A", "W1", 1);
                Line(db, "DRF1", 7102, 0, "A", "W2", 1);
                // Only the 7101 line gets a base type, which the base-type filter below selects
                // on.
                db.Execute("UPDATE [DRF1] SET [BaseType] = 1250000001 WHERE [DocEntry] = 7101");
                Service service = Register(db);

                // Object type 67, from W1 to W2, any transfer type: 7103 drops out on its ObjType,
                // leaving two drafts.
                PagingResult drafts = service.GetOpenDocumentDrafts(Request, 0, "W1", "W2", 0, 67, VVInventoryTransferType.VVInventoryTransferTypeEnum.All, 0, 1);
                Assert.Equal(2, drafts.TotalResultCount);
                Assert.Equal(new[] { 7101, 7102 }, drafts.Drafts.Select(d => d.DocEntry));
                // The 7101 line draws 1 from W1, which holds 1; the 7102 line is in W2, which has
                // no stock.
                Assert.Equal(new[] { true, false }, drafts.Drafts.Select(d => d.AvailableStocksInWarehouseForLines));

                // With 0 for the object type and no warehouses, only the base type narrows the
                // list, to 7101.
                Assert.Equal(7101, service.GetOpenDocumentDrafts(Request, 0, null, null, 1250000001, 0, VVInventoryTransferType.VVInventoryTransferTypeEnum.All, 0, 1).Drafts.Single().DocEntry);
                // The Bin transfer type alone narrows the list to 7102.
                Assert.Equal(7102, service.GetOpenDocumentDrafts(Request, 0, null, null, 0, 0, VVInventoryTransferType.VVInventoryTransferTypeEnum.Bin, 0, 1).Drafts.Single().DocEntry);
            }
        }

        [Fact]
        public void PurchaseOrderLinesShowWhatIsPreparedForReceiptInUnits()
        {
            using (var db = new TestDatabase())
            {
                Item(db, "A");
                Item(db, "B");
                Line(db, "POR1", 7201, 0, "A", "W1", 10, perUnit: 2);
                Line(db, "POR1", 7201, 1, "B", "W1", 4);
                Line(db, "POR1", 7201, 2, "B", "W1", 4, "C");
                Prepare(db, VVDocumentTypeEnum.ist_PurchaseOrder, VVDocumentTypeEnum.itGoodsReceiptPO, 7201, 0, "A", 6);
                Prepare(db, VVDocumentTypeEnum.itAPInvoice, VVDocumentTypeEnum.itGoodsReceiptPO, 7201, 1, "B", 1);
                Service service = Register(db);

                List<PurchaseOrderLine> lines = service.GetPurchaseOrderLines(Request, 7201);
                Assert.Equal(new[] { 0, 1 }, lines.Select(l => l.LineNumber));
                Assert.Equal(new[] { 3m, 0m }, lines.Select(l => l.Received));
                Assert.NotNull(lines[0].Item);

                PurchaseOrderLine line = service.GetPurchaseOrderLine(Request, 7201, 0);
                Assert.Equal(3m, line.Received);
                // The single-line call leaves Item unfilled, while the list call fills it.
                Assert.Null(line.Item);
                Assert.Null(service.GetPurchaseOrderLine(Request, 7201, 2));
            }
        }

        [Fact]
        public void APReserveInvoiceLinesShowWhatIsPreparedForReceipt()
        {
            using (var db = new TestDatabase())
            {
                Item(db, "A");
                // Only 7301 is flagged isIns Y, and the service lists lines only for that invoice.
                db.Execute("INSERT INTO [OPCH] ([DocEntry], [DocNum], [DocStatus], [isIns]) VALUES (7301, 1, 'O', 'Y'), (7302, 2, 'O', 'N')");
                Line(db, "PCH1", 7301, 0, "A", "W1", 5);
                Line(db, "PCH1", 7302, 0, "A", "W1", 5);
                Prepare(db, VVDocumentTypeEnum.itAPInvoice, VVDocumentTypeEnum.itGoodsReceiptPO, 7301, 0, "A", 2);
                Service service = Register(db);

                Assert.Equal(2m, service.GetAPReserveInvoiceLines(Request, 7301).Single().Received);
                Assert.Empty(service.GetAPReserveInvoiceLines(Request, 7302));
            }
        }

        /// <summary>
        /// Order 7401: C1 manual 10 planned, 4 issued, stock in W1; C2 manual fully issued; C3 backflush;
        /// BP a by-product; S a non-inventory item without stock.
        /// </summary>
        private static void ProductionOrder(TestDatabase db)
        {
            foreach (string item in new[] { "C1", "C2", "C3", "BP" })
                Item(db, item);
            Item(db, "S", false);
            Stock(db, "C1", "W1", 3);
            ProductionLine(db, 0, "C1", "M", 10, 4);
            ProductionLine(db, 1, "C2", "M", 5, 5);
            ProductionLine(db, 2, "C3", "B", 5, 0);
            // Negative planned quantity; the by-product mode below returns only this line.
            ProductionLine(db, 3, "BP", "M", -3, 0);
            // S is a non-inventory item with no OITW row, yet its stock flag is true below.
            ProductionLine(db, 4, "S", "M", 2, 0);
        }

        [Fact]
        public void ManualProductionOrderLinesShowPreparedIssuesAndStock()
        {
            using (var db = new TestDatabase())
            {
                ProductionOrder(db);
                // Employee 5, the request's user, prepares 2, and employee 6 prepares 1 for the
                // same line.
                Prepare(db, VVDocumentTypeEnum.ist_ProductionOrder, VVDocumentTypeEnum.itIssueForProduction, 7401, 0, "C1", 2, 5);
                Prepare(db, VVDocumentTypeEnum.ist_ProductionOrder, VVDocumentTypeEnum.itIssueForProduction, 7401, 0, "C1", 1, 6);
                Service service = Register(db);

                List<ProductionOrderLine> lines = service.GetManualProductionOrderLines(Request, 7401, false, false, 0);
                Assert.Equal(new[] { 0, 4 }, lines.Select(l => l.LineNumber));
                Assert.Equal(3m, lines[0].PreparedForIssueQuantity);
                // Without BXTSFPI the per-user figure stays 0; once it is set to Y below, it shows
                // employee 5's 2 of the 3.
                Assert.Equal(0m, lines[0].PreparedForIssueQuantityForUser);
                // C1 has 3 in W1 and S is non-inventory, so both lines report stock.
                Assert.True(lines.All(l => l.AvailableStocksInWarehouse));

                db.Setting("BXTSFPI", "Y");
                Assert.Equal(2m, service.GetManualProductionOrderLines(Request, 7401, false, false, 0)[0].PreparedForIssueQuantityForUser);
            }
        }

        [Fact]
        public void ManualProductionOrderLinesFollowTheModeAndMultipleIssues()
        {
            using (var db = new TestDatabase())
            {
                ProductionOrder(db);
                Prepare(db, VVDocumentTypeEnum.ist_ProductionOrder, VVDocumentTypeEnum.itGoodsReceipt, 7401, 1, "C2", 1);
                Prepare(db, VVDocumentTypeEnum.ist_ProductionOrder, VVDocumentTypeEnum.itReceiptFromProduction, 7401, 3, "BP", 2);
                Service service = Register(db);

                // Return mode lists the lines with something issued: C1 with 4 and C2 with 5.
                List<ProductionOrderLine> returns = service.GetManualProductionOrderLines(Request, 7401, true, false, 0);
                Assert.Equal(new[] { 0, 1 }, returns.Select(l => l.LineNumber));
                Assert.Equal(new[] { 0m, 1m }, returns.Select(l => l.PreparedForReturnQuantity));
                // C2 has no stock row, hence false.
                Assert.Equal(new[] { true, false }, returns.Select(l => l.AvailableStocksInWarehouse));

                ProductionOrderLine byProduct = service.GetManualProductionOrderLines(Request, 7401, false, true, 0).Single();
                Assert.Equal(3, byProduct.LineNumber);
                Assert.Equal(2m, byProduct.PreparedForReceiptByProductQuantity);
                Assert.Equal(0m, byProduct.PreparedForIssueQuantity);

                db.Setting("BXMAIMIP", "Y");
                Assert.Equal(new[] { 0, 1, 4 }, service.GetManualProductionOrderLines(Request, 7401, false, false, 0).Select(l => l.LineNumber));
                // Issued -3 equals the planned -3, so the by-product is fully received. Under
                // BXMAIMIP Y it stays listed, and under N it drops out.
                db.Execute("UPDATE [WOR1] SET [IssuedQty] = -3 WHERE [LineNum] = 3");
                Assert.Single(service.GetManualProductionOrderLines(Request, 7401, false, true, 0));
                db.Setting("BXMAIMIP", "N");
                Assert.Empty(service.GetManualProductionOrderLines(Request, 7401, false, true, 0));
            }
        }
    }
}
