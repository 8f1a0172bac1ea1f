/*
 * Exercises the posting service end to end. Each test builds base documents through the SAPbobsCOM
 * objects of a TestDatabase, turns Position parameter sets into prepared mobile transaction heads
 * with Prepare, and calls one of the service's post methods. It then reads the created documents
 * back and uses AssertRecorded to check that the heads were marked converted with the new
 * DocEntry. Positions fix the warehouses, employee, date and remarks, so between cases only
 * document type, partner, base link, item, quantity and batch, serial or bin data vary. Prepare
 * commits before any post call, and the AddUserQuery rows written before posting drive expenses
 * and creation types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxLibCore;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using SAPbobsCOM;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Tests
{
    /// <summary>Posting prepared mobile transactions to SAP through the DI API stand-in.</summary>
    public class PostingTests
    {
        /// <summary>
        /// Shared by all tests in the class; every call passes the session of the test's own
        /// TestDatabase.
        /// </summary>
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        /// <summary>
        /// Warehouse W1 to W2, employee 7, the document date and the remarks 'scanned' are fixed
        /// here, and posted documents are later checked against them. Base type ist_None with base
        /// line -1 marks a position without a base document. perUnit is the ItemPerMsr by which the
        /// posted line quantity is divided: for example, 6 scanned at 3 per unit gives a line
        /// quantity of 2.
        /// </summary>
        private static MobileTransactionParameters Position(VVDocumentTypeEnum docType, string cardCode, VVDocumentTypeEnum baseType, int baseEntry, int baseLine, string item, decimal quantity,
            string batch = null, List<string> serials = null, decimal perUnit = 0, int bin = 0, int toBin = 0)
        {
            return new MobileTransactionParameters
            {
                DocType = docType, CardCode = cardCode, BaseDocType = baseType, BaseDocEntry = baseEntry, BaseDocLine = baseLine, ItemCode = item, Quantity = quantity,
                BatchNum = batch, SerialNumbers = serials, ItemPerMsr = perUnit, BinInternalNumber = bin, ToBinInternalNumber = toBin,
                WarehouseCode = "W1", ToWarehouseCode = "W2", EmployeeID = 7, DocDate = new DateTime(2026, 12, 1), Remarks = "scanned"
            };
        }

        /// <summary>One head with a line per distinct position, prepared as the program does.</summary>
        private static string Prepare(TestDatabase db, params MobileTransactionParameters[] positions)
        {
            // INSERT OR IGNORE keeps a repeated item code, such as the two I1 batches of one head,
            // from failing on the insert.
            foreach (MobileTransactionParameters p in positions)
                db.Execute("INSERT OR IGNORE INTO [OITM] ([ItemCode], [ItemName]) VALUES (@p0, @p0)", p.ItemCode);
            // The head, lines and entries are written inside one transaction on the session, and
            // the head code is returned for posting only after Commit.
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                var seq = new BxADONETSequenceService();
                BoMobileTransactionsImpl transactions = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx);
                // The head takes its head-level data from the first position only, so head-level
                // values in the other positions are not used for the head.
                string headCode = transactions.PrepareMobileTransactionHead(positions[0], seq);
                List<MobileTransactionParameters> parameters = positions.ToList();
                // Lines are built first, with the list passed by ref so that call may rewrite it.
                // The entries are then created from that same list and the lines it returned,
                // which is why the two calls must keep this order.
                transactions.PrepareMobileTransactionEntries(parameters, transactions.PrepareMobileTransactionLines(ref parameters, headCode, seq), seq);
                tx.Commit();
                return headCode;
            }
        }

        /// <summary>
        /// Each call creates and connects its own Company on the session's CompanyDB; the helpers
        /// below open a new one for every document they add or read.
        /// </summary>
        private static Company Connect(TestDatabase db)
        {
            var company = new Company { CompanyDB = db.Session.CompanyDB };
            company.Connect();
            return company;
        }

        /// <summary>A base document in the company, one line of 10 per item.</summary>
        private static int AddDocument(TestDatabase db, BoObjectTypes type, string cardCode, params string[] items)
        {
            Company company = Connect(db);
            var doc = (Documents)company.GetBusinessObject(type);
            doc.CardCode = cardCode;
            // U_Project is set to 'P-' plus the partner so the tests can check that posted
            // documents copy it from their base, for example 'P-S1' on the GRPO made from S1's
            // orders.
            doc.UserFields.Fields.Item("U_Project").Value = "P-" + cardCode;
            for (int i = 0; i < items.Length; i++)
            {
                // A new Documents object already holds one line, so Add runs only before the
                // second and later items; item i therefore lands on line i, which is what the
                // BaseLine values in the tests point at.
                if (i > 0)
                    doc.Lines.Add();
                doc.Lines.ItemCode = items[i];
                // Every base line gets 10, so the partial postings below leave quantities open,
                // and the sales order update keeps I1 at 10.
                doc.Lines.Quantity = 10;
            }
            // Add returns 0 on success; GetNewObjectKey then gives the DocEntry as a string.
            Assert.Equal(0, doc.Add());
            return int.Parse(company.GetNewObjectKey());
        }

        private static Documents Read(TestDatabase db, BoObjectTypes type, int docEntry)
        {
            // Opens a new connection and fails the test if no document with this key exists.
            var doc = (Documents)Connect(db).GetBusinessObject(type);
            Assert.True(doc.GetByKey(docEntry));
            return doc;
        }

        private static Document_Lines Line(Documents doc, int lineNum)
        {
            // SetCurrentLine moves the cursor of the document's single Lines object and returns
            // that same object, so after Line(doc, i) the tests can also read doc.Lines and get
            // line i.
            doc.Lines.SetCurrentLine(lineNum);
            return doc.Lines;
        }

        /// <summary>
        /// Several heads may share one docEntry when they were merged into one document. Each head,
        /// and every entry of every line it has, must be converted.
        /// </summary>
        private void AssertRecorded(TestDatabase db, int docEntry, VVDocumentTypeEnum docType, params string[] headCodes)
        {
            // The two trailing true flags go with reading head.Lines and their Entries below; the
            // rollback test passes false for all three and reads only head fields.
            List<MobileTransactionHeadRow> heads = myService.MobileTransactionHeads_QueryForHeadCodes(db.Session, headCodes.ToList(), false, true, true);
            Assert.Equal(headCodes.Length, heads.Count);
            foreach (MobileTransactionHeadRow head in heads)
            {
                Assert.Equal((docEntry, docType, VVTransactionStatusEnum.tsConverted), (head.DocEntry, head.DocType, head.TransactionStatus));
                Assert.All(head.Lines.SelectMany(l => l.Entries), e => Assert.Equal(VVTransactionStatusEnum.tsConverted, e.TransactionStatus));
            }
        }

        [Fact]
        public void GoodsReceiptPOsArePostedOnePerSupplierAgainstTheirOrders()
        {
            using (var db = new TestDatabase())
            {
                int po1 = AddDocument(db, BoObjectTypes.oPurchaseOrders, "S1", "I1"), po2 = AddDocument(db, BoObjectTypes.oPurchaseOrders, "S1", "I0", "I2");
                // A purchase invoice of supplier S2 is the base for h3; its GRPO line is expected
                // with base type 18 instead of 22, the type the lines from the orders carry.
                int reserve = AddDocument(db, BoObjectTypes.oPurchaseInvoices, "S2", "I3");
                var expiry = new DateTime(2027, 1, 31);
                // batch1 scans 4 units of B1 into bin 5 at 2 per unit, with an expiry date; the
                // second position of the same head adds 2 of B2 into bin 6 without one.
                MobileTransactionParameters batch1 = Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, po1, 0, "I1", 4, "B1", perUnit: 2, bin: 5);
                batch1.BatchExpiryDate = expiry;
                string h1 = Prepare(db, batch1, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, po1, 0, "I1", 2, "B2", perUnit: 2, bin: 6));
                string h2 = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, po2, 1, "I2", 1, serials: new List<string> { "SN1", "SN2" }));
                string h3 = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S2", VVDocumentTypeEnum.itAPInvoice, reserve, 0, "I3", 3));
                // Head-level expense query: code 1 and total 10.5, with the head code as remarks
                // through the [%3] placeholder.
                BusinessTransactionsServiceTests.AddUserQuery(db, "bx_mobile_wh9_document_additionalexpenses", "BXMOBILEWH9", "SELECT 1 AS [ExpnsCode], 10.5 AS [LineTotal], [%3] AS [Remarks]");
                // Line-level expense query: code 2 with total 1.5 for every line of the head named
                // by [%3], keyed by the line's Code.
                BusinessTransactionsServiceTests.AddUserQuery(db, "bx_mobile_wh9_documentlines_additionalexpenses", "BXMOBILEWH9",
                    "SELECT [Code] AS [LineCode], 2 AS [ExpnsCode], 1.5 AS [LineTotal] FROM [MobileTransactionLine] WHERE [HeadCode] = [%3]");
                BusinessTransactionsServiceTests.AddUserQuery(db, "bx_mobile_wh9_document_creationtypes", "BXMOBILEWH9",
                    "SELECT CASE WHEN [%3] = '" + h1 + "' THEN 1 ELSE 0 END AS [CreationType]");
                // h1 is based on purchase orders, so it is not a free GRPO.
                Assert.False(myService.GoodsReceiptPOs_IsFreeGRPO(db.Session, h1));

                // After the head codes come employee 7, 'T1', false, user fields for every
                // document, 3 and true; the 3 comes back as BPL_IDAssignedToInvoice on the GRPO.
                List<int> docEntries = myService.GoodsReceiptPOs_Post(db.Session, new List<string> { h1, h2, h3 }, 7, "T1", false,
                    new Dictionary<string, object> { { "U_Note", "n" } }, 3, true);

                // h1 and h2, both from S1, are merged into DocEntry 1, and h3 from S2 becomes
                // DocEntry 2.
                Assert.Equal(new[] { 1, 2 }, docEntries);
                Documents grpo = Read(db, BoObjectTypes.oPurchaseDeliveryNotes, 1);
                // DocumentsOwner 7, Comments and DocDate match the values fixed in Position.
                Assert.Equal(("S1", 3, 7, "scanned", new DateTime(2026, 12, 1)), (grpo.CardCode, grpo.BPL_IDAssignedToInvoice, grpo.DocumentsOwner, grpo.Comments, grpo.DocDate));
                // U_Project comes from the base purchase order and U_Note from the user field
                // dictionary.
                Assert.Equal(("P-S1", "n"), (grpo.UserFields.Fields.Item("U_Project").Value, grpo.UserFields.Fields.Item("U_Note").Value));
                Assert.Equal((1, 1, 10.5, h2), (grpo.Expenses.Count, grpo.Expenses.ExpenseCode, grpo.Expenses.LineTotal, grpo.Expenses.Remarks));
                Document_Lines line = Line(grpo, 0);
                Assert.Equal(("I1", 3.0, "W1", 22, po1, 0), (line.ItemCode, line.Quantity, line.WarehouseCode, line.BaseType, line.BaseEntry, line.BaseLine));
                Assert.Equal(0, line.Expenses.ExpenseCode);
                // Batch quantities stay in scanned units, 4 and 2, while the line quantity is
                // divided by the per-unit factor.
                Assert.Equal(("B1", 4.0, expiry), (line.BatchNumbers.BatchNumber, line.BatchNumbers.Quantity, line.BatchNumbers.ExpiryDate));
                line.BatchNumbers.SetCurrentLine(1);
                // B2 got no expiry, so its ExpiryDate is DateTime.MinValue.
                Assert.Equal(("B2", 2.0, DateTime.MinValue), (line.BatchNumbers.BatchNumber, line.BatchNumbers.Quantity, line.BatchNumbers.ExpiryDate));
                line.BinAllocations.SetCurrentLine(1);
                // The second bin allocation puts 2 into bin 6 and is tied to batch row 1, that is
                // B2.
                Assert.Equal((6, 2.0, 1), (line.BinAllocations.BinAbsEntry, line.BinAllocations.Quantity, line.BinAllocations.SerialAndBatchNumbersBaseLine));
                line = Line(grpo, 1);
                Assert.Equal(("I2", 2.0, po2, 1, 2), (line.ItemCode, line.Quantity, line.BaseEntry, line.BaseLine, line.SerialNumbers.Count));
                line.SerialNumbers.SetCurrentLine(1);
                Assert.Equal(("SN2", 2, 1.5), (line.SerialNumbers.InternalSerialNumber, line.Expenses.ExpenseCode, line.Expenses.LineTotal));

                Documents fromReserve = Read(db, BoObjectTypes.oPurchaseDeliveryNotes, 2);
                // The line based on the invoice carries base type 18, and its U_Project is taken
                // from that invoice.
                Assert.Equal(("S2", "P-S2", 18, reserve), (fromReserve.CardCode, fromReserve.UserFields.Fields.Item("U_Project").Value, Line(fromReserve, 0).BaseType, fromReserve.Lines.BaseEntry));
                // h1 and h2 both record DocEntry 1; h3 records DocEntry 2.
                AssertRecorded(db, 1, VVDocumentTypeEnum.itGoodsReceiptPO, h1, h2);
                AssertRecorded(db, 2, VVDocumentTypeEnum.itGoodsReceiptPO, h3);
            }
        }

        [Fact]
        public void FreeGoodsReceiptPOHasNoBaseDocument()
        {
            using (var db = new TestDatabase())
            {
                // No base document: ist_None, entry 0 and line -1.
                string head = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.ist_None, 0, -1, "I1", 5));
                Assert.True(myService.GoodsReceiptPOs_IsFreeGRPO(db.Session, head));

                Assert.Equal(new[] { 1 }, myService.GoodsReceiptPOs_Post(db.Session, new List<string> { head }, 7, "T1", true, null, 0, false));

                Document_Lines line = Line(Read(db, BoObjectTypes.oPurchaseDeliveryNotes, 1), 0);
                // A line without a base keeps BaseType and BaseEntry at 0.
                Assert.Equal(("I1", 5.0, 0, 0), (line.ItemCode, line.Quantity, line.BaseType, line.BaseEntry));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itGoodsReceiptPO, head);
            }
        }

        [Fact]
        public void PurchaseOrdersAreClosedOnlyWhenTheUserFieldSaysY()
        {
            using (var db = new TestDatabase())
            {
                // Two identical orders, each still with 9 of 10 open after the receipt; only the
                // one posted with XBO_CloseBaseDoc 'Y' is expected closed.
                int closed = AddDocument(db, BoObjectTypes.oPurchaseOrders, "S1", "I1"), open = AddDocument(db, BoObjectTypes.oPurchaseOrders, "S1", "I1");
                string first = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, closed, 0, "I1", 1));
                string second = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, open, 0, "I1", 1));

                // XBO_CloseBaseDoc travels in the user field dictionary and decides whether the
                // base order is closed.
                myService.GoodsReceiptPOs_Post(db.Session, new List<string> { first }, 7, "T1", false, new Dictionary<string, object> { { "XBO_CloseBaseDoc", "Y" } }, 0, false);
                myService.GoodsReceiptPOs_Post(db.Session, new List<string> { second }, 7, "T1", false, new Dictionary<string, object> { { "XBO_CloseBaseDoc", "N" } }, 0, false);

                Assert.Equal(BoStatus.bost_Close, Read(db, BoObjectTypes.oPurchaseOrders, closed).DocumentStatus);
                Assert.Equal(BoStatus.bost_Open, Read(db, BoObjectTypes.oPurchaseOrders, open).DocumentStatus);
            }
        }

        [Fact]
        public void AFailingHeadRollsBackTheWholeBatch()
        {
            using (var db = new TestDatabase())
            {
                int po = AddDocument(db, BoObjectTypes.oPurchaseOrders, "S1", "I1");
                string good = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S1", VVDocumentTypeEnum.PurchaseOrder, po, 0, "I1", 1));
                // bad names purchase order 99, which does not exist, for another supplier, so it
                // is posted as a separate document that fails.
                string bad = Prepare(db, Position(VVDocumentTypeEnum.itGoodsReceiptPO, "S2", VVDocumentTypeEnum.PurchaseOrder, 99, 0, "I1", 1));

                // Posting both heads in one call throws, and GRPO 1 does not exist afterwards, so
                // the good head's document is not kept either.
                Exception error = Assert.Throws<Exception>(() => myService.GoodsReceiptPOs_Post(db.Session, new List<string> { good, bad }, 7, "T1", false, null, 0, false));
                // The message names the base type and entry that were not found.
                Assert.Equal("The base document 22 99 does not exist", error.Message);
                Assert.False(((Documents)Connect(db).GetBusinessObject(BoObjectTypes.oPurchaseDeliveryNotes)).GetByKey(1));

                // Production order 5 does not exist either; this error carries the '***SBO***'
                // prefix, unlike the GRPO message above.
                string issue = Prepare(db, Position(VVDocumentTypeEnum.itIssueForProduction, null, VVDocumentTypeEnum.ist_ProductionOrder, 5, 0, "C1", 1));
                error = Assert.Throws<Exception>(() => myService.IssueForProduction_PostForHeadCodes(db.Session, new List<string> { issue }, 7, null, 0));
                Assert.Equal("***SBO***The base document 202 5 does not exist", error.Message);

                // Every head keeps DocEntry NULL_Int and status tsPending, so none of the failed
                // posts marks a head converted.
                List<MobileTransactionHeadRow> heads = myService.MobileTransactionHeads_QueryForHeadCodes(db.Session, new List<string> { good, bad, issue }, false, false, false);
                Assert.All(heads, h => Assert.Equal((BxCoreUtility.NULL_Int, VVTransactionStatusEnum.tsPending), (h.DocEntry, h.TransactionStatus)));
            }
        }

        /// <summary>A production order of the company with two component lines.</summary>
        private static int AddProductionOrder(TestDatabase db)
        {
            Company company = Connect(db);
            var order = (ProductionOrders)company.GetBusinessObject(BoObjectTypes.oProductionOrders);
            order.Lines.Add();
            Assert.Equal(0, order.Add());
            return int.Parse(company.GetNewObjectKey());
        }

        [Fact]
        public void IssueForProductionIsPostedAgainstTheOrderLines()
        {
            using (var db = new TestDatabase())
            {
                int order = AddProductionOrder(db);
                string head = Prepare(db, Position(VVDocumentTypeEnum.itIssueForProduction, null, VVDocumentTypeEnum.ist_ProductionOrder, order, 0, "C1", 2),
                    Position(VVDocumentTypeEnum.itIssueForProduction, null, VVDocumentTypeEnum.ist_ProductionOrder, order, 1, "C2", 3, "B7"));

                Assert.Equal(new[] { 1 }, myService.IssueForProduction_PostForHeadCodes(db.Session, new List<string> { head }, 7, new Dictionary<string, object> { { "U_Shift", 2 } }, 0));

                Documents issue = Read(db, BoObjectTypes.oInventoryGenExit, 1);
                // U_Shift is copied as given, the integer 2.
                Assert.Equal(2, issue.UserFields.Fields.Item("U_Shift").Value);
                // Base type 202 is what the line carries for a production order base.
                Assert.Equal(("C1", 2.0, 202, order, 0), (Line(issue, 0).ItemCode, issue.Lines.Quantity, issue.Lines.BaseType, issue.Lines.BaseEntry, issue.Lines.BaseLine));
                // The batch row holds the full 3 scanned for C2.
                Assert.Equal(("C2", 1, "B7", 3.0), (Line(issue, 1).ItemCode, issue.Lines.BaseLine, issue.Lines.BatchNumbers.BatchNumber, issue.Lines.BatchNumbers.Quantity));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itIssueForProduction, head);
            }
        }

        [Fact]
        public void ComponentsAreReturnedToTheOrderLines()
        {
            using (var db = new TestDatabase())
            {
                int order = AddProductionOrder(db);
                string head = Prepare(db, Position(BOMobileTransactionType.mttProductionReturn, null, VVDocumentTypeEnum.ist_ProductionOrder, order, 1, "C2", 1, bin: 4));

                // Returned components are posted as an inventory receipt (oInventoryGenEntry), and
                // the head is recorded as itGoodsReceipt.
                Assert.Equal(new[] { 1 }, myService.ReturnComponents_PostForHeadCodes(db.Session, new List<string> { head }, 7, null, 0));

                Document_Lines line = Line(Read(db, BoObjectTypes.oInventoryGenEntry, 1), 0);
                Assert.Equal(("C2", 1.0, 202, order, 1, 4), (line.ItemCode, line.Quantity, line.BaseType, line.BaseEntry, line.BaseLine, line.BinAllocations.BinAbsEntry));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itGoodsReceipt, head);
            }
        }

        [Fact]
        public void ReceiptFromProductionLinksTheFinishedProductToTheOrderOnly()
        {
            using (var db = new TestDatabase())
            {
                int order = AddProductionOrder(db);
                string head = Prepare(db, Position(VVDocumentTypeEnum.itReceiptFromProduction, null, VVDocumentTypeEnum.ist_ProductionOrder, order, -1, "P1", 6, perUnit: 3),
                    Position(VVDocumentTypeEnum.itReceiptFromProduction, null, VVDocumentTypeEnum.ist_ProductionOrder, order, 1, "BY", 1));

                Assert.Equal(new[] { 1 }, myService.ReceiptFromProductions_PostForHeadCodes(db.Session, new List<string> { head }, 7, null, 0));

                Documents receipt = Read(db, BoObjectTypes.oInventoryGenEntry, 1);
                // P1 gets 6 / 3 = 2.0 on the receipt and is linked to the order with BaseLine 0,
                // although its position gave -1.
                Assert.Equal(("P1", 2.0, order, 0), (Line(receipt, 0).ItemCode, receipt.Lines.Quantity, receipt.Lines.BaseEntry, receipt.Lines.BaseLine));
                Assert.Equal(("BY", 1), (Line(receipt, 1).ItemCode, receipt.Lines.BaseLine));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itReceiptFromProduction, head);
            }
        }

        [Fact]
        public void SalesReturnsAreLinkedToTheirDeliveriesAndKeepNoUserFieldsWhenDisabled()
        {
            using (var db = new TestDatabase())
            {
                // The BXCUVTD setting 'Y' goes with the return carrying no user fields, even
                // though U_Note is passed below.
                db.Setting("BXCUVTD", "Y");
                int delivery = AddDocument(db, BoObjectTypes.oDeliveryNotes, "C1", "I1", "I2");
                string head = Prepare(db, Position(VVDocumentTypeEnum.itReturns, "C1", VVDocumentTypeEnum.itDeliveryNote, delivery, 1, "I2", 1, serials: new List<string> { "SN9" }, bin: 8));

                Assert.Equal(new[] { 1 }, myService.SalesReturns_PostForHeadCodes(db.Session, new List<string> { head }, 7, new Dictionary<string, object> { { "U_Note", "n" } }, 0));

                Documents salesReturn = Read(db, BoObjectTypes.oReturns, 1);
                // The return has no user fields at all, not even U_Note.
                Assert.Equal(0, salesReturn.UserFields.Fields.Count);
                Document_Lines line = Line(salesReturn, 0);
                Assert.Equal(("C1", "I2", 15, delivery, 1), (salesReturn.CardCode, line.ItemCode, line.BaseType, line.BaseEntry, line.BaseLine));
                // The bin allocation is tied to serial row 0, the only serial.
                Assert.Equal(("SN9", 8, 0), (line.SerialNumbers.InternalSerialNumber, line.BinAllocations.BinAbsEntry, line.BinAllocations.SerialAndBatchNumbersBaseLine));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itReturns, head);
            }
        }

        [Fact]
        public void CreditNotesAreLinkedToTheirInvoices()
        {
            using (var db = new TestDatabase())
            {
                int invoice = AddDocument(db, BoObjectTypes.oInvoices, "C1", "I1");
                string head = Prepare(db, Position(VVDocumentTypeEnum.itARCreditMemo, "C1", VVDocumentTypeEnum.itARInvoice, invoice, 0, "I1", 2));

                // Unlike the other post calls, this one takes no user field dictionary.
                Assert.Equal(new[] { 1 }, myService.CreditNotes_PostForHeadCodes(db.Session, new List<string> { head }, 7, 0));

                Document_Lines line = Line(Read(db, BoObjectTypes.oCreditNotes, 1), 0);
                Assert.Equal(("I1", 2.0, 13, invoice, 0), (line.ItemCode, line.Quantity, line.BaseType, line.BaseEntry, line.BaseLine));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itARCreditMemo, head);
            }
        }

        [Fact]
        public void DeliveriesArePostedAgainstSalesOrdersAndConsignmentsTakeNoExpenses()
        {
            using (var db = new TestDatabase())
            {
                // One sales order each for C1 and C2, so the two heads give two deliveries.
                int order1 = AddDocument(db, BoObjectTypes.oOrders, "C1", "I1"), order2 = AddDocument(db, BoObjectTypes.oOrders, "C2", "I1");
                string head = Prepare(db, Position(VVDocumentTypeEnum.itDeliveryNote, "C1", VVDocumentTypeEnum.ist_SalesOrder, order1, 0, "I1", 4, "B1"));
                string consignment = Prepare(db, Position(VVDocumentTypeEnum.itDeliveryNote, "C2", VVDocumentTypeEnum.ist_SalesOrder, order2, 0, "I1", 1));
                // Every head gets expense code 3 with total 20 unless its creation type is 1.
                BusinessTransactionsServiceTests.AddUserQuery(db, "bx_mobile_wh9_document_additionalexpenses", "BXMOBILEWH9", "SELECT 3 AS [ExpnsCode], 20 AS [LineTotal]");
                // Only the consignment head has creation type 1, so it gets no expenses.
                BusinessTransactionsServiceTests.AddUserQuery(db, "bx_mobile_wh9_document_creationtypes", "BXMOBILEWH9",
                    "SELECT CASE WHEN [%3] = '" + consignment + "' THEN 1 ELSE 0 END AS [CreationType]");

                Assert.Equal(new[] { 1, 2 }, myService.Deliveries_PostForHeadCodes(db.Session, new List<string> { head, consignment }, 7, "T1", false, false,
                    new Dictionary<string, object> { { "U_Note", "n" } }, 0));

                Documents delivery = Read(db, BoObjectTypes.oDeliveryNotes, 1);
                // The ordinary delivery carries expense 3 with 20.0 and the U_Note from the
                // dictionary.
                Assert.Equal(("C1", "n", 3, 20.0), (delivery.CardCode, delivery.UserFields.Fields.Item("U_Note").Value, delivery.Expenses.ExpenseCode, delivery.Expenses.LineTotal));
                Document_Lines line = Line(delivery, 0);
                Assert.Equal(("I1", 4.0, 17, order1, "B1"), (line.ItemCode, line.Quantity, line.BaseType, line.BaseEntry, line.BatchNumbers.BatchNumber));
                // The consignment delivery has expense code 0, meaning none was added.
                Assert.Equal(0, Read(db, BoObjectTypes.oDeliveryNotes, 2).Expenses.ExpenseCode);
                // 4 of 10 were delivered, and without the closing option the order stays open.
                Assert.Equal(BoStatus.bost_Open, Read(db, BoObjectTypes.oOrders, order1).DocumentStatus);
                // Posting an already converted head again creates nothing and returns an empty
                // list.
                Assert.Empty(myService.Deliveries_PostForHeadCodes(db.Session, new List<string> { head }, 7, "T1", false, false, null, 0));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itDeliveryNote, head);
                AssertRecorded(db, 2, VVDocumentTypeEnum.itDeliveryNote, consignment);
            }
        }

        [Fact]
        public void CashAndCarryClosesTheOrdersWhenTheCompanyAllowsNoBackOrders()
        {
            using (var db = new TestDatabase())
            {
                // The company row gives BackOrdr 'N' for the first post; QtyDec 2 is filled as
                // well.
                db.Execute("INSERT INTO [OADM] ([Code], [QtyDec], [BackOrdr]) VALUES (1, 2, 'N')");
                int closed = AddDocument(db, BoObjectTypes.oOrders, "C1", "I1"), open = AddDocument(db, BoObjectTypes.oOrders, "C1", "I1");
                string first = Prepare(db, Position(VVDocumentTypeEnum.itDeliveryNote, "C1", VVDocumentTypeEnum.ist_SalesOrder, closed, 0, "I1", 1));
                string second = Prepare(db, Position(VVDocumentTypeEnum.itDeliveryNote, "C1", VVDocumentTypeEnum.ist_SalesOrder, open, 0, "I1", 1));

                // With BackOrdr 'N' and the fifth argument true, the base order is closed after 1
                // of 10 is delivered.
                Assert.Equal(new[] { 1 }, myService.Deliveries_PostForHeadCodes(db.Session, new List<string> { first }, 7, "T1", true, false, null, 0));
                // With BackOrdr switched to 'Y', the same flag leaves the second order open.
                db.Execute("UPDATE [OADM] SET [BackOrdr] = 'Y'");
                Assert.Equal(new[] { 2 }, myService.Deliveries_PostForHeadCodes(db.Session, new List<string> { second }, 7, "T1", true, false, null, 0));

                // The closed order is still the base of delivery 1.
                Assert.Equal((17, closed), (Line(Read(db, BoObjectTypes.oDeliveryNotes, 1), 0).BaseType, Line(Read(db, BoObjectTypes.oDeliveryNotes, 1), 0).BaseEntry));
                Assert.Equal(BoStatus.bost_Close, Read(db, BoObjectTypes.oOrders, closed).DocumentStatus);
                Assert.Equal(BoStatus.bost_Open, Read(db, BoObjectTypes.oOrders, open).DocumentStatus);
                AssertRecorded(db, 1, VVDocumentTypeEnum.itDeliveryNote, first);
            }
        }

        [Fact]
        public void SalesOrdersArePostedAndUpdatedFromHeads()
        {
            using (var db = new TestDatabase())
            {
                // A head without a base yields a new order, DocEntry 1.
                string posted = Prepare(db, Position(VVDocumentTypeEnum.ist_SalesOrder, "C1", VVDocumentTypeEnum.ist_None, 0, -1, "I1", 2));
                Assert.Equal(new[] { 1 }, myService.SalesOrders_PostForHeadCodes(db.Session, new List<string> { posted }, 7, "T1", new Dictionary<string, object> { { "U_Note", "n" } }, 0));
                Documents order = Read(db, BoObjectTypes.oOrders, 1);
                Assert.Equal(("C1", "n", "I1", 2.0), (order.CardCode, order.UserFields.Fields.Item("U_Note").Value, Line(order, 0).ItemCode, order.Lines.Quantity));
                AssertRecorded(db, 1, VVDocumentTypeEnum.ist_SalesOrder, posted);

                int existing = AddDocument(db, BoObjectTypes.oOrders, "C2", "I1", "I2");
                string update = Prepare(db, Position(VVDocumentTypeEnum.ist_SalesOrder, "C2", VVDocumentTypeEnum.ist_SalesOrder, existing, 1, "I2", 4),
                    Position(VVDocumentTypeEnum.ist_SalesOrder, "C2", VVDocumentTypeEnum.ist_None, 0, -1, "I3", 1));

                // The update returns the existing order's own DocEntry in a list.
                Assert.Equal(new[] { existing }, myService.SalesOrders_UpdateSOFromHeadCode(db.Session, existing, update, 7, null, 0));
                order = Read(db, BoObjectTypes.oOrders, existing);
                Assert.Equal(new[] { ("I1", 10.0), ("I2", 4.0), ("I3", 1.0) }, Enumerable.Range(0, order.Lines.Count).Select(i => (Line(order, i).ItemCode, order.Lines.Quantity)));
                AssertRecorded(db, existing, VVDocumentTypeEnum.ist_SalesOrder, update);
                // A second update with the same, now converted, head returns null rather than a
                // list.
                Assert.Null(myService.SalesOrders_UpdateSOFromHeadCode(db.Session, existing, update, 7, null, 0));
            }
        }

        [Fact]
        public void PackagesArePostedOntoTheDelivery()
        {
            using (var db = new TestDatabase())
            {
                int delivery = AddDocument(db, BoObjectTypes.oDeliveryNotes, "C1", "I1", "I2");
                // Maps item to package number to quantity: package 1 gets 2 of I1, and package 2
                // gets 1 of I1 and 5 of I2.
                var items = new Dictionary<string, Dictionary<int, decimal>> { { "I1", new Dictionary<int, decimal> { { 1, 2 }, { 2, 1 } } }, { "I2", new Dictionary<int, decimal> { { 2, 5 } } } };

                // A successful post returns an empty collection.
                Assert.Empty(myService.DeliveryPackages_Post(db.Session, delivery, 2, items));

                DocumentPackages packages = Read(db, BoObjectTypes.oDeliveryNotes, delivery).Packages;
                // Package 1 holds a single item, I1 with 2.
                Assert.Equal((2, 1, "I1", 2.0, 1), (packages.Count, packages.Number, packages.Items.ItemCode, packages.Items.Quantity, packages.Items.Count));
                packages.SetCurrentLine(1);
                // Package 2 holds two items; the second is I2 with 5.
                packages.Items.SetCurrentLine(1);
                Assert.Equal((2, 2, "I2", 5.0), (packages.Number, packages.Items.Count, packages.Items.ItemCode, packages.Items.Quantity));
                // Delivery 99 does not exist, and the error keeps the '***SBO***' prefix.
                Assert.StartsWith("***SBO***", Assert.Throws<Exception>(() => myService.DeliveryPackages_Post(db.Session, 99, 1, items)).Message);
            }
        }

        [Fact]
        public void InventoryTransfersForSalesOrdersSkipHeadsInStatusLOrB()
        {
            using (var db = new TestDatabase())
            {
                string head = Prepare(db, Position(VVDocumentTypeEnum.itInventoryTransfer, "C1", VVDocumentTypeEnum.ist_SalesOrder, 1, 0, "I1", 3, "B1", bin: 5, toBin: 9));
                string skipped = Prepare(db, Position(VVDocumentTypeEnum.itInventoryTransfer, "C1", VVDocumentTypeEnum.ist_SalesOrder, 2, 0, "I1", 1));
                // The raw status value 5 on the second head puts it among those the transfer
                // passes over.
                db.Execute("UPDATE [MobileTransactionHead] SET [TransactionStatus] = 5 WHERE [Code] = @p0", skipped);

                // Only one transfer is created, because the skipped head is not posted.
                Assert.Equal(new[] { 1 }, myService.InventoryTransfers_PostForSalesOrders(db.Session, new List<string> { head, skipped }, 7, new Dictionary<string, object> { { "U_Note", "n" } }, 0));

                var transfer = (StockTransfer)Connect(db).GetBusinessObject(BoObjectTypes.oStockTransfer);
                Assert.True(transfer.GetByKey(1));
                StockTransfer_Lines line = transfer.Lines;
                // The header warehouses come from the position's W1 and W2, and U_Note from the
                // dictionary.
                Assert.Equal(("W1", "W2", "n"), (transfer.FromWarehouse, transfer.ToWarehouse, transfer.UserFields.Fields.Item("U_Note").Value));
                // The transfer line has BaseEntry 0, even though the position named sales order 1.
                Assert.Equal(("I1", 3.0, "W1", "W2", 0, "B1"), (line.ItemCode, line.Quantity, line.FromWarehouseCode, line.WarehouseCode, line.BaseEntry, line.BatchNumbers.BatchNumber));
                // The first allocation takes from bin 5 and is tied to batch row 0.
                Assert.Equal((5, BinActionTypeEnum.batFromWarehouse, 0), (line.BinAllocations.BinAbsEntry, line.BinAllocations.BinActionType, line.BinAllocations.SerialAndBatchNumbersBaseLine));
                line.BinAllocations.SetCurrentLine(1);
                // The second allocation puts the full 3 into bin 9.
                Assert.Equal((9, BinActionTypeEnum.batToWarehouse, 3.0), (line.BinAllocations.BinAbsEntry, line.BinAllocations.BinActionType, line.BinAllocations.Quantity));
                AssertRecorded(db, 1, VVDocumentTypeEnum.itInventoryTransfer, head);
                // The skipped head keeps DocEntry NULL_Int.
                Assert.Equal(BxCoreUtility.NULL_Int, myService.MobileTransactionHeads_GetForHeadCode(db.Session, skipped, false, false, false).DocEntry);
            }
        }
    }
}
