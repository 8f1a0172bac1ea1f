/*
 * Exercises the mobile transaction business object directly, inside one uncommitted transaction
 * per test. Prepare records a head, its lines and their entries the way the program does, and the
 * tests then read, relink, restatus and delete those rows through the object's query and update
 * methods. Db seeds items A, S and B, partner C1 and purchase order 3101, and most captures are
 * goods receipts against that order made through Grpo. Set writes settings inside the same
 * transaction, so a flag changed midway applies to the very next Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSBOImplementations;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;
using static BxMobileLMSDataSets.BxMobileLMSDataSet.VVDocumentTypeEnum;
using static BxMobileLMSDataSets.BxMobileLMSDataSet.VVTransactionStatusEnum;

namespace BxMobileLMS.Tests
{
    /// <summary>Mobile transactions: capture, reads and changes. Documents here use DocEntry 3100-3199.</summary>
    public class MobileTransactionsTests
    {
        /// <summary>
        /// Takes the business object bound to this transaction from the factory; each helper asks
        /// afresh instead of holding one.
        /// </summary>
        internal static BoMobileTransactionsImpl Mt(BxIDALTransaction tx)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx);
        }

        /// <summary>
        /// Each capture moves from W1 to W2 for card C1 at 1 per unit; serials become a list only
        /// when at least one is given, and null otherwise.
        /// </summary>
        internal static MobileTransactionParameters P(VVDocumentTypeEnum docType, VVDocumentTypeEnum baseType, int baseEntry, int baseLine, string item, decimal qty, int employee = 7, params string[] serials)
        {
            return new MobileTransactionParameters
            {
                DocType = docType, BaseDocType = baseType, BaseDocEntry = baseEntry, BaseDocLine = baseLine, ItemCode = item, Quantity = qty,
                ItemPerMsr = 1, EmployeeID = employee, WarehouseCode = "W1", ToWarehouseCode = "W2", CardCode = "C1",
                SerialNumbers = serials.Length > 0 ? serials.ToList() : null
            };
        }

        /// <summary>Prepares head, lines and entries as the program does; returns the head code.</summary>
        internal static string Prepare(BxIDALTransaction tx, params MobileTransactionParameters[] ps)
        {
            var seq = new BxADONETSequenceService();
            // The head comes from the first parameter set alone. The lines step gets every set and
            // may replace the list through ref, and the entries step needs the line codes it
            // returns, so the three calls must run in this order.
            string head = Mt(tx).PrepareMobileTransactionHead(ps[0], seq);
            List<MobileTransactionParameters> list = ps.ToList();
            List<string> lines = Mt(tx).PrepareMobileTransactionLines(ref list, head, seq);
            Mt(tx).PrepareMobileTransactionEntries(list, lines, seq);
            return head;
        }

        internal static void Set(BxIDALTransaction tx, string code, string value)
        {
            // INSERT OR REPLACE overwrites an existing setting; the recordset is disposed at once,
            // as nothing is read from it.
            tx.GetRecordset("INSERT OR REPLACE INTO [Settings] ([Code], [Value]) VALUES (@p0, @p1)", code, value).Dispose();
        }

        internal static void Items(TestDatabase db, params string[] codes)
        {
            // Codes starting with B are batch-managed and codes starting with S serial-managed;
            // any other code is neither.
            foreach (string code in codes)
                db.Execute("INSERT INTO [OITM] ([ItemCode], [ItemName], [ManBtchNum], [ManSerNum], [MngMethod]) VALUES (@p0, @p1, @p2, @p3, 'Y')",
                    code, "Item " + code, code.StartsWith("B") ? "Y" : "N", code.StartsWith("S") ? "Y" : "N");
        }

        private static TestDatabase Db()
        {
            var db = new TestDatabase();
            Items(db, "A", "S", "B");
            db.Execute("INSERT INTO [OCRD] ([CardCode], [CardName]) VALUES ('C1', 'Customer One')");
            db.Execute("INSERT INTO [OPOR] ([DocEntry], [DocNum], [DocStatus]) VALUES (3101, 9101, 'O')");
            db.Execute("INSERT INTO [POR1] ([DocEntry], [LineNum], [UomEntry], [NumPerMsr]) VALUES (3101, 0, 3, 12)");
            return db;
        }

        private static MobileTransactionParameters Grpo(string item, decimal qty, int baseLine = 0, params string[] serials)
        {
            return P(itGoodsReceiptPO, ist_PurchaseOrder, 3101, baseLine, item, qty, 7, serials);
        }

        [Fact]
        public void CaptureReusesTheOpenHeadAddsInSimpleModeAndDropsEntriesThatNoLongerMatch()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                string head = Prepare(tx, Grpo("A", 2m));
                MobileTransactionHeadRow row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, true, true, true);
                Assert.Equal(itGoodsReceiptPO, row.DocType);
                // A freshly captured head is still not prepared.
                Assert.Equal(tsNotPrepared, row.TransactionStatus);

                MobileTransactionParameters add = Grpo("A", 3m);
                add.IsSimpleAddMode = true;
                // Simple add mode on the same order reuses the head and adds to the entry: 2 plus
                // 3 gives 5.
                Assert.Equal(head, Prepare(tx, add));
                Assert.Equal(5m, Mt(tx).MobileTransactionEntries_GetPreparedOrPendingForDocHead(head).Single().Quantity);

                // Without simple add mode the same line is captured again with the new quantity,
                // so 4 replaces 5 instead of adding to it.
                Assert.Equal(head, Prepare(tx, Grpo("A", 4m)));
                Assert.Equal(4m, Mt(tx).MobileTransactionEntries_GetPreparedOrPendingForDocHead(head).Single().Quantity);

                MobileTransactionParameters other = Grpo("A", 1m);
                other.BaseDocEntry = 3102;
                // A different base document gets its own head.
                Assert.NotEqual(head, Prepare(tx, other));
            }
        }

        [Fact]
        public void InSimpleAddModeASerialScannedAgainIsNotCountedTwice()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                Func<string, string> scan = serial =>
                {
                    MobileTransactionParameters p = Grpo("S", 1m, 0, serial);
                    p.IsSimpleAddMode = true;
                    return Prepare(tx, p);
                };
                string head = scan("S1");
                // The second scan of S1 lands on the same head and is not added, leaving one entry
                // of quantity 1.
                Assert.Equal(head, scan("S1"));
                Assert.Equal(new[] { ("S1", 1m) }, Mt(tx).MobileTransactionEntries_GetPreparedOrPendingForDocHead(head).Select(e => (e.SerialNumber, e.Quantity)));
                scan("S2");
                Assert.Equal(new[] { ("S1", 1m), ("S2", 1m) },
                    Mt(tx).MobileTransactionEntries_GetPreparedOrPendingForDocHead(head).Select(e => (e.SerialNumber, e.Quantity)).OrderBy(e => e.SerialNumber));
            }
        }

        [Fact]
        public void HeadsAreSharedOrKeptPerEmployeeAsTheFlagsSay()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                Func<int, string> transfer = e => Prepare(tx, P(itInventoryTransfer, ist_None, 0, 0, "A", 1m, e));
                // With no flags set, a transfer without a base document makes a new head on each
                // capture, even for the same employee.
                Assert.NotEqual(transfer(7), transfer(7));
                // BXMLMIST Y makes employees 7 and 8 share one transfer head.
                Set(tx, "BXMLMIST", "Y");
                string shared = transfer(7);
                Assert.Equal(shared, transfer(8));
                // BXTSFWS Y then gives employee 8 a head of its own, apart from the shared one and
                // reused on the next capture.
                Set(tx, "BXTSFWS", "Y");
                string own = transfer(8);
                Assert.NotEqual(shared, own);
                Assert.Equal(own, transfer(8));

                // Each flag governs one production document type. Before it is set, employees 7
                // and 8 share a head on order 3150; after, employee 9 gets a new one. BXTSFPI set
                // in the first round leaves receipts shared in the second.
                foreach (var flag in new[] { Tuple.Create("BXTSFPI", itIssueForProduction), Tuple.Create("BXTSFPR", itReceiptFromProduction) })
                {
                    Func<int, string> production = e => Prepare(tx, P(flag.Item2, ist_ProductionOrder, 3150, 0, "A", 1m, e));
                    string first = production(7);
                    Assert.Equal(first, production(8));
                    Set(tx, flag.Item1, "Y");
                    Assert.NotEqual(first, production(9));
                }
            }
        }

        [Fact]
        public void ReadsGiveHeadsWithLinesEntriesCardNamesAndNumbers()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                string head = Prepare(tx, Grpo("A", 2m), Grpo("S", 1m, 1, "S1", "S2"));
                MobileTransactionParameters draft = Grpo("A", 1m);
                draft.IsDraft = true;
                // A draft with no card, which groups under an empty key below.
                draft.CardCode = null;
                string draftHead = Prepare(tx, draft);

                // Query takes SQL filters on the head and on the entry; the head's card name is
                // filled from C1.
                MobileTransactionHeadRow row = Mt(tx).Query("[MobileTransactionHead].[Code] = '" + head + "'", null, true, true).Single();
                Assert.Equal("Customer One", row.CardName);
                Assert.Equal(new[] { 1, 2 }, row.Lines.Select(l => l.Entries.Count));
                // Base document number 9101 is read from the purchase order, and item names from
                // OITM.
                Assert.Equal(9101, row.Lines[0].BaseDocNumberTrans);
                Assert.Equal("Item S", row.Lines[1].ItemNameTrans);
                Assert.Equal(2m, row.Lines[1].TotalEntryQuantityTrans);
                // An entry filter alone finds the head that holds serial S2.
                Assert.Equal(head, Mt(tx).Query(null, "[MobileTransactionEntry].[SerialNumber] = 'S2'", false, false).Single().Code);

                Assert.Equal(2, Mt(tx).MobileTransactionHeads_QueryForHeadCodes(new List<string> { head, draftHead }, true, false, false).Count);
                Assert.Equal(2, Mt(tx).MobileTransactionHeads_QueryForHeadCodeAsList(head, true, true, false).Single().LineCountTrans);
                Dictionary<string, List<MobileTransactionHeadRow>> byCard = Mt(tx).MobileTransactionHeads_GetListsGroupedByCardCode(new List<string> { head, draftHead });
                // The draft has no card code, so it groups under the empty string.
                Assert.Equal(new[] { "", "C1" }, byCard.Keys.OrderBy(k => k));
                Assert.Equal(new List<string> { draftHead }, Mt(tx).MobileTransactionHeads_QueryDraftsForHeadCodes(new List<string> { head, draftHead }));

                List<MobileTransactionLineRow> lines = Mt(tx).MobileTransactionLines_QueryForHeadCodes(new List<string> { head }, true, true);
                // There are 3 lines against order 3101: two on the captured head and one on the
                // draft.
                Assert.Equal(3, Mt(tx).MobileTransactionLines_GetPreparedOrPendingForDocuments(new List<int> { 3101 }, (int)ist_PurchaseOrder).Count);
                Assert.Equal(2, Mt(tx).MobileTransactionEntries_QueryForLineCodeAsList(lines[1].Code, true).Count);
                Assert.Equal(new[] { "S1", "S2" }, Mt(tx).MobileTransactionEntries_GetForDocLine(lines[1].Code, true).Select(e => e.SerialNumber));
                Assert.Equal(3, Mt(tx).MobileTransactionEntries_GetForLineCodes(lines.Select(l => l.Code).ToList(), true).Count);

                Assert.Equal(12m, Mt(tx).GetNumPerMsrForDocLine(3101, 0, ist_PurchaseOrder, out int uom));
                Assert.Equal(3, uom);
                Assert.Equal(1m, Mt(tx).GetNumPerMsrForDocLine(3101, 0, ist_SalesOrder));
                // No document has been set on the head yet, so its number is NULL_Int.
                Assert.Equal(new List<int> { BxCoreUtility.NULL_Int }, Mt(tx).GetDocNumbers(new List<string> { head }));
            }
        }

        [Fact]
        public void LookupsPerDocumentKeepBatchTransfersByProductsAndEmployeesApart()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                string grpo = Prepare(tx, Grpo("A", 2m), Grpo("S", 1m, 1, "S1", "S2"), Grpo("B", 1m, 2));
                Assert.Equal(grpo, Mt(tx).MobileTransactionHead_GetHeadCodeForPurchaseOrder(3101, true, false));

                string batch = Prepare(tx, P(itInventoryTransfer, ist_SalesOrder, 3130, BxMobileLMSTransientDocTypes.DraftBatchTransfer, "A", 1m));
                string plain = Prepare(tx, P(itInventoryTransfer, ist_SalesOrder, 3130, 0, "A", 1m));
                Assert.Equal(batch, Mt(tx).MobileTransactionHead_GetHeadCodeForSalesOrder(3130, (int)itInventoryTransfer, true, false, true, false));
                Assert.Equal(plain, Mt(tx).MobileTransactionHead_GetHeadCodeForSalesOrder(3130, (int)itInventoryTransfer, true, false, false, false));

                // BXTSFPR Y keeps receipts from production per employee.
                Set(tx, "BXTSFPR", "Y");
                string receipt7 = Prepare(tx, P(itReceiptFromProduction, ist_ProductionOrder, 3140, -1, "A", 1m, 7));
                string byProduct8 = Prepare(tx, P(itReceiptFromProduction, ist_ProductionOrder, 3140, 1, "B", 1m, 8));
                Assert.Equal(receipt7, Mt(tx).MobileTransactionHead_GetHeadCodeForProductionOrder(3140, (int)itReceiptFromProduction, true, false, false, 7));
                // Employee 8 has only a by-product head, so a plain receipt lookup for 8 finds
                // nothing.
                Assert.Null(Mt(tx).MobileTransactionHead_GetHeadCodeForProductionOrder(3140, (int)itReceiptFromProduction, true, false, false, 8));
                // The by-product lookup finds employee 8's head even though employee 7 is passed.
                Assert.Equal(byProduct8, Mt(tx).MobileTransactionHead_GetHeadCodeForProductionOrder(3140, (int)itReceiptFromProduction, true, false, true, 7));

                Func<int, bool, bool, int> forLine = (line, isBatch, isSerial) => Mt(tx).MobileTransactionEntries_GetForDocLine(3101, line, (int)ist_PurchaseOrder, (int)itGoodsReceiptPO, isBatch, isSerial, true, 0).Count;
                Assert.Equal(new[] { 1, 2, 1 }, new[] { forLine(0, false, false), forLine(1, false, true), forLine(2, true, false) });
                Assert.Single(Mt(tx).MobileTransactionEntries_GetForDocLine(3140, -1, (int)ist_ProductionOrder, (int)itReceiptFromProduction, false, false, true, 0));

                BxDictionary<string, List<MobileTransactionEntryRow>> byLine = Mt(tx).MobileTransactionEntries_GetForBaseEntriesAndBaseLines(
                    new List<Tuple<int, int>> { Tuple.Create(3101, 0), Tuple.Create(3101, 1) }, (int)ist_PurchaseOrder, (int)itGoodsReceiptPO, true);
                // Results are keyed as entry*line, such as 3101*0.
                Assert.Equal(new[] { 1, 2 }, new[] { byLine["3101*0"].Count, byLine["3101*1"].Count });
                byLine = Mt(tx).MobileTransactionEntries_GetForBaseEntriesAndBaseLines(new List<Tuple<int, int>> { Tuple.Create(3101, 2), Tuple.Create(3130, 0) }, (int)ist_PurchaseOrder, (int)ist_None, true);
                Assert.Equal(new[] { "3101*2" }, byLine.Keys);
                byLine = Mt(tx).MobileTransactionEntries_GetForBaseEntriesAndBaseLines(new List<Tuple<int, int>> { Tuple.Create(3140, 1) }, (int)ist_ProductionOrder, (int)itReceiptFromProduction, true);
                Assert.Equal(new[] { "3140*1" }, byLine.Keys);
            }
        }

        [Fact]
        public void NavigationFollowsNumericCodesAndWrapsAtTheEnds()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                var codes = new List<string>();
                for (int i = 0; i < 4; i++)
                    codes.Add(Prepare(tx, P(itGoodsReceipt, ist_None, 0, 0, "A", 1m)));
                // The fourth code reaches two digits, where text order would put 10 before 9; the
                // wrapping checks below depend on numeric order.
                Assert.True(int.Parse(codes[3]) >= 10);
                BxNavigationResultType result;
                Assert.Equal(codes[0], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.First, null, out result));
                Assert.Equal(codes[3], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.Next, codes[2], out result));
                Assert.Equal(BxNavigationResultType.Ok, result);
                Assert.Equal(codes[2], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.Previous, codes[3], out result));
                // Next from the last head wraps to the first and reports FirstRecord; Previous
                // from the first wraps to the last and reports LastRecord.
                Assert.Equal(codes[0], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.Next, codes[3], out result));
                Assert.Equal(BxNavigationResultType.FirstRecord, result);
                Assert.Equal(codes[3], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.Previous, codes[0], out result));
                Assert.Equal(BxNavigationResultType.LastRecord, result);
                Assert.Equal(codes[3], Mt(tx).MobileTransactionHeads_Navigate(BxNavigationType.Last, null, out result));
            }
        }

        [Fact]
        public void ASerialOnAClosedPurchaseOrderIsNoLongerPreparedAndItsRowsAreCancelled()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                string head = Prepare(tx, Grpo("S", 1m, 1, "S1"));
                // S1 counts as prepared for item S while its order is open; S9 was never captured.
                Assert.True(Mt(tx).MobileTransactions_IsSerialPrepared("S", "S1"));
                Assert.False(Mt(tx).MobileTransactions_IsSerialPrepared("S", "S9"));
                tx.GetRecordset("UPDATE [OPOR] SET [DocStatus] = 'C'").Dispose();
                // Once order 3101 is closed, S1 no longer counts, and the head and its entry read
                // back cancelled.
                Assert.False(Mt(tx).MobileTransactions_IsSerialPrepared("S", "S1"));
                MobileTransactionHeadRow row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, true, true);
                Assert.Equal(tsCancelled, row.TransactionStatus);
                Assert.Equal(tsCancelled, row.Lines.Single().Entries.Single().TransactionStatus);
            }
        }

        [Fact]
        public void StatusDocumentAndErrorsAreWrittenToHeads()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                // Entry 3120 has number 9120 here and 9920 in ODRF, so the draft flag decides
                // which table the number comes from.
                tx.GetRecordset("INSERT INTO [OPDN] ([DocEntry], [DocNum]) VALUES (3120, 9120)").Dispose();
                tx.GetRecordset("INSERT INTO [ODRF] ([DocEntry], [DocNum]) VALUES (3120, 9920)").Dispose();
                string head = Prepare(tx, Grpo("A", 2m), Grpo("S", 1m, 1, "S1", "S2"));
                Mt(tx).MobileTransactions_SetHeadAndChildrenToStatus(head, tsPending);
                // The S1 entry is set to status 2 directly. The cancel below leaves it alone, so
                // it reads back as converted while the others become cancelled.
                tx.GetRecordset("UPDATE [MobileTransactionEntry] SET [TransactionStatus] = 2 WHERE [SerialNumber] = 'S1'").Dispose();
                Mt(tx).MobileTransactions_SetHeadAndChildrenToStatus(new List<string> { head }, tsCancelled);
                MobileTransactionHeadRow row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, true, true);
                Assert.Equal(tsCancelled, row.TransactionStatus);
                Assert.Equal(new[] { tsCancelled, tsConverted, tsCancelled },
                    row.Lines.SelectMany(l => l.Entries).Select(e => e.TransactionStatus));

                Mt(tx).SetDocumentToHeads(head, 3120, itGoodsReceiptPO, false);
                Assert.Equal(new List<int> { 9120 }, Mt(tx).GetDocNumbers(new List<string> { head }));
                Mt(tx).SetDocumentToHeads(new List<string> { head }, 3120, itGoodsReceiptPO, true);
                row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, false, false);
                // With the draft flag set, the number comes from ODRF, the head is marked draft
                // and a processing date is stamped.
                Assert.Equal(new object[] { 3120, 9920, true }, new object[] { row.DocEntry, row.DocNumber, row.IsDraft });
                Assert.NotEqual(BxCoreUtility.NULL_Date, row.ProcessingDate);

                Mt(tx).SetErrorToHeads(head, "boom");
                Mt(tx).SetErrorToHeads(new List<string> { head }, "boom again");
                row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, false, false);
                // Each error raises the retry count, so two calls give 2, and the later message
                // replaces the earlier one.
                Assert.Equal(new object[] { "boom again", true, 2 }, new object[] { row.ProcessingErrorMessage, row.ProcessingHasError, row.ProcessingRetryCount });
                Mt(tx).SetErrorToHeads(head, null);
                row = Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, false, false);
                // A null error clears the message and flag but keeps the count.
                Assert.Equal(new object[] { null, false, 2 }, new object[] { row.ProcessingErrorMessage, row.ProcessingHasError, row.ProcessingRetryCount });
            }
        }

        [Fact]
        public void DeletesRemoveTheLinesAndEntriesTheyName()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                Func<string, int> entries = sql => Mt(tx).MobileTransactionEntries_GetForLineFilter(sql, false).Count;
                Set(tx, "BXTSFPI", "Y");
                Prepare(tx, P(itIssueForProduction, ist_ProductionOrder, 3160, 0, "A", 1m, 7));
                Prepare(tx, P(itIssueForProduction, ist_ProductionOrder, 3160, 0, "A", 2m, 8));
                // Deleting prepared rows for employee 7 leaves employee 8's entry.
                Mt(tx).MobileTransactions_DeletePreparedEntriesAndLinesForDocLine(3160, 0, (int)ist_ProductionOrder, (int)itIssueForProduction, 7);
                Assert.Equal(new[] { 8 }, Mt(tx).MobileTransactionEntries_GetForDocLine(3160, 0, (int)ist_ProductionOrder, (int)itIssueForProduction, false, false, false, 0).Select(e => e.EmployeeID));
                Mt(tx).MobileTransactions_DeleteEntriesAndLinesForDocLine(3160, 0, ist_ProductionOrder, ist_None, null);
                Assert.Equal(0, entries("[MobileTransactionLine].[BaseDocEntry] = 3160"));

                string transfer = Prepare(tx, P(itInventoryTransfer, ist_StockTransferRequest, 3170, 0, "A", 1m),
                    P(itInventoryTransfer, ist_StockTransferRequest, 3170, 1, "A", 1m));
                Mt(tx).MobileTransactions_SetHeadAndChildrenToStatus(transfer, tsConverted);
                Mt(tx).MobileTransactions_DeleteAllEntriesAndLinesForStockTransferRequest(3170, 0);
                Assert.Equal(1, entries("[MobileTransactionLine].[BaseDocEntry] = 3170"));

                string head = Prepare(tx, Grpo("A", 2m), Grpo("S", 1m, 1, "S1", "S2"));
                Mt(tx).MobileTransactions_DeleteForLineCode(Mt(tx).MobileTransactionLines_QueryForHeadCodes(new List<string> { head }, true, false)[1].Code);
                Assert.Single(Mt(tx).MobileTransactionHeads_GetForHeadCode(head, true, true, true).Lines.Single().Entries);
                Mt(tx).MobileTransactions_DeleteHeadsLinesAndEntriesForHeadCode(head);
                // Deleting by head code takes the head, its lines and its entries.
                Assert.Null(Mt(tx).MobileTransactionHeads_GetForHeadCode(head, false, false, false));
                Assert.Equal(0, entries("[MobileTransactionLine].[HeadCode] = '" + head + "'"));
            }
        }
    }
}
