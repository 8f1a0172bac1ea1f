/*
 * These tests query production orders through the business-object factory against a fresh database
 * seeded by Db, with one transaction per test. Released wraps GetReleased for user 7 and returns
 * only document numbers, so that mode flags, branch and page can be compared as plain arrays.
 * Settings are switched mid-test with Set, and preparations are recorded with Prepare; both are
 * imported from MobileTransactionsTests and change later results inside the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSBOImplementations;
using Xunit;
using static BxMobileLMS.Tests.MobileTransactionsTests;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;
using static BxMobileLMSDataSets.BxMobileLMSDataSet.VVDocumentTypeEnum;

namespace BxMobileLMS.Tests
{
    /// <summary>Production orders and the released ones per mode. Orders here use DocEntry 3200-3299.</summary>
    public class ProductionOrdersTests
    {
        /// <summary>
        /// A new business object is built on every call, always bound to the transaction passed in.
        /// </summary>
        private static BoProductionOrdersImpl Po(BxIDALTransaction tx)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetProductionOrders(tx);
        }

        /// <summary>
        /// Released order 9201 (W1) is to be issued, received and has a by-product to receive; released order 9202 (W2) is
        /// fully issued, completed and its by-product received; 9203 is only planned.
        /// </summary>
        private static TestDatabase Db()
        {
            var db = new TestDatabase();
            Items(db, "P1", "C1", "C2", "BP");
            db.Execute("INSERT INTO [OWOR] ([DocEntry], [DocNum], [Status], [DueDate], [ItemCode], [Warehouse], [PlannedQty], [CmpltQty]) VALUES " +
                "(3201, 9201, 'R', '2026-12-20 00:00:00', 'P1', 'W1', 10, 0), (3202, 9202, 'R', '2026-12-21 00:00:00', 'P1', 'W2', 4, 4), " +
                "(3203, 9203, 'P', '2026-12-20 00:00:00', 'P1', 'W1', 1, 0)");
            // By-product lines carry a negative PlannedQty. On 9201 the BP line is planned at -2
            // and issued at 0, so it is still to receive. On 9202 the BP line is planned at -1 and
            // issued at -1, so it is received. The only unissued line of 9202 uses IssueType 'B'
            // rather than 'M'.
            db.Execute("INSERT INTO [WOR1] ([DocEntry], [LineNum], [ItemCode], [wareHouse], [IssueType], [ItemType], [PlannedQty], [IssuedQty]) VALUES " +
                "(3201, 0, 'C1', 'W1', 'M', 4, 5, 0), (3201, 1, 'C2', 'W1', 'M', 4, 3, 3), (3201, 2, 'BP', 'W1', 'M', 4, -2, 0), " +
                "(3202, 0, 'C1', 'W2', 'M', 4, 1, 1), (3202, 1, 'BP', 'W2', 'M', 4, -1, -1), (3202, 2, 'C2', 'W2', 'B', 4, 1, 0), " +
                "(3203, 0, 'C1', 'W1', 'M', 4, 1, 0)");
            return db;
        }

        /// <summary>
        /// The arguments are user 7, document number 0, NULL_Date, no item and no warehouse. The
        /// fifth flag is fixed to false. A null result becomes an empty array, so Assert.Empty
        /// works either way.
        /// </summary>
        private static int[] Released(BxIDALTransaction tx, bool forReturn, bool forReceipt, bool forByProducts, int branchId = 0, int page = 1)
        {
            var result = Po(tx).GetReleased(7, 0, BxCoreUtility.NULL_Date, null, null, forReturn, false, branchId, forReceipt, forByProducts, page);
            return result == null ? new int[0] : result.Item1.Select(o => o.DocumentNumberSBO).ToArray();
        }

        [Fact]
        public void OrdersAreFoundByNumberAndEntryAndReleasedOnesListedWithLinesAndPreparedCounts()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                Assert.Equal(3202, Po(tx).GetByDocNumber(9202).AbsoluteEntrySBO);
                Assert.Null(Po(tx).GetByDocNumber(1));
                Assert.Equal("Item P1", Po(tx).GetByAbsEntry(3201).ItemNameTrans);
                Assert.Null(Po(tx).GetByAbsEntry(1));
                // The results follow document number, not the order of the entries passed in.
                Assert.Equal(new[] { 9201, 9203 }, Po(tx).QueryByAbsEntries(new List<int> { 3203, 3201 }).Select(o => o.DocumentNumberSBO));

                Set(tx, "BXTSFPI", "Y");
                Prepare(tx, P(itIssueForProduction, ist_ProductionOrder, 3201, 0, "C1", 1m, 7));
                Prepare(tx, P(itIssueForProduction, ist_ProductionOrder, 3201, 1, "C2", 1m, 8));
                Tuple<List<ProductionOrdersRow>, int> issue = Po(tx).GetReleased(7, 0, BxCoreUtility.NULL_Date, "P1", null, false, true, 0, false, false, 1);
                ProductionOrdersRow order = issue.Item1.Single();
                Assert.Equal(new object[] { 9201, 1, "Item P1" }, new object[] { order.DocumentNumberSBO, issue.Item2, order.ItemNameTrans });
                Assert.Equal(new[] { 0, 1 }, order.Lines.Select(l => l.LineNumberSBO));
                Assert.Equal(new[] { 2, 1 }, new[] { order.PreparedForIssueManualLineCount, order.PreparedForIssueManualLineCountForUser });
            }
        }

        [Fact]
        public void EachModeListsTheOrdersItsFlagsAllow()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                // With no flags, 9202 is left out because it is fully issued and CmpltQty equals
                // PlannedQty (4 of 4). The return flag brings it back. Receipt mode lists only
                // 9201, and receipt mode combined with return mode lists nothing.
                Assert.Equal(new[] { 9201 }, Released(tx, false, false, false));
                Assert.Equal(new[] { 9201, 9202 }, Released(tx, true, false, false));
                Assert.Equal(new[] { 9201 }, Released(tx, false, true, false));
                Assert.Equal(new[] { 9201 }, Released(tx, false, true, true));
                Assert.Empty(Released(tx, true, true, false));
                // With these two settings set to "Y", 9202 also appears in issue mode and receipt
                // mode.
                Set(tx, "BXMAIMIP", "Y");
                Set(tx, "BXMARMPP", "Y");
                Assert.Equal(new[] { 9201, 9202 }, Released(tx, false, false, false));
                Assert.Equal(new[] { 9201, 9202 }, Released(tx, false, true, false));
                Assert.Equal(new[] { 9201, 9202 }, Released(tx, false, true, true));

                // Document number 9202 and warehouse W2 together narrow the result to that single
                // order.
                Assert.Equal(new[] { 9202 }, Po(tx).GetReleased(7, 9202, BxCoreUtility.NULL_Date, null, "W2", false, false, 0, false, false, 1).Item1.Select(o => o.DocumentNumberSBO));
            }
        }

        [Fact]
        public void BranchPagingAndPreparedReceiptsAreApplied()
        {
            using (var db = Db())
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                Set(tx, "BXMARMPP", "Y");
                // Before any OBPL or OWHS rows exist, branch 1 still lists both orders. Once W1 is
                // assigned to branch 1 and W2 to branch 2, each branch sees only its own order.
                Assert.Equal(new[] { 9201, 9202 }, Released(tx, false, true, false, 1));
                tx.GetRecordset("INSERT INTO [OBPL] ([BPLId]) VALUES (1), (2)").Dispose();
                tx.GetRecordset("INSERT INTO [OWHS] ([WhsCode], [BPLid]) VALUES ('W1', 1), ('W2', 2)").Dispose();
                Assert.Equal(new[] { 9201 }, Released(tx, false, true, false, 1));
                Assert.Equal(new[] { 9202 }, Released(tx, true, false, false, 2));

                // With this setting at "1", page 2 holds only 9202 while the total count stays 2,
                // and page 3 is empty. This is what one order per page gives.
                Set(tx, "BXMMNDTD", "1");
                Assert.Equal(new[] { 9202 }, Released(tx, false, true, false, 0, 2));
                Assert.Equal(2, Po(tx).GetReleased(7, 0, BxCoreUtility.NULL_Date, null, null, false, false, 0, true, false, 1).Item2);
                Assert.Empty(Released(tx, false, true, false, 0, 3));

                Set(tx, "BXTSFPR", "Y");
                Prepare(tx, P(itReceiptFromProduction, ist_ProductionOrder, 3201, -1, "P1", 2m, 7));
                Prepare(tx, P(itReceiptFromProduction, ist_ProductionOrder, 3201, -1, "P1", 3m, 8));
                Prepare(tx, P(itReceiptFromProduction, ist_ProductionOrder, 3201, 2, "BP", 1m, 8));
                ProductionOrdersRow order = Po(tx).GetReleased(7, 9201, BxCoreUtility.NULL_Date, null, null, false, true, 0, true, true, 1).Item1.Single();
                Assert.Equal(new[] { 2 }, order.Lines.Select(l => l.LineNumberSBO));
                Assert.Equal(new object[] { 1, 0, 5m, 2m }, new object[] { order.PreparedForReceiptByProductManualLineCount, order.PreparedForReceiptByProductManualLineCountForUser,
                    order.PreparedQuantityForReceipt, order.PreparedQuantityForReceiptForUser });
            }
        }
    }
}
