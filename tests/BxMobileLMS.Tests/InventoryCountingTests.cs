/*
 * Checks the open inventory counting query of the business-transaction service. Rows are written
 * straight into OINC, then InventoryCountingDocuments_QueryOpen is called with the session, the
 * filters, a page size and a page. It returns a tuple of that page of rows and the count of all
 * matches, and Open reduces the rows to their document numbers.
 */
using System;
using System.Linq;
using BxLibCore;
using BxMobileLMSBusinessLogicTransactions;
using Xunit;

namespace BxMobileLMS.Tests
{
    /// <summary>Open inventory counting documents through the service.</summary>
    public class InventoryCountingTests
    {
        /// <summary>
        /// xUnit creates the class anew for each test, so every test gets its own service instance.
        /// </summary>
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        private static void AddCounting(TestDatabase db, int docNum, string status, int day, int counterId, string counterName, int bplId)
        {
            // DocEntry and DocNum both take docNum, and the count date is stored as text in
            // BxCoreUtility.DateFormat.
            db.Execute("INSERT INTO [OINC] ([DocEntry], [DocNum], [Status], [CountDate], [Taker1Id], [CounterName], [BPLId]) VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p5)",
                docNum, status, new DateTime(2026, 12, day).ToString(BxCoreUtility.DateFormat), counterId, counterName, bplId);
        }

        private int[] Open(TestDatabase db, int docNumber, DateTime countDate, string counter, int userId, int branchId)
        {
            // With a page size of 0 and page 1, every match in these small sets comes back.
            return myService.InventoryCountingDocuments_QueryOpen(db.Session, docNumber, countDate, counter, userId, branchId, 0, 1).Item1.Select(c => c.DocNumSBO).ToArray();
        }

        [Fact]
        public void OpenCountingsAreFilteredByWhatIsGiven()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OBPL] ([BPLId], [BPLName]) VALUES (1, 'North'), (2, 'South')");
                AddCounting(db, 101, "O", 1, 7, "Anna", 1);
                AddCounting(db, 102, "O", 2, 8, "Ben", 2);
                AddCounting(db, 103, "C", 1, 7, "Anna", 1);
                AddCounting(db, 104, "O", 1, 8, "Ben", 1);

                // Zero, NULL_Date and null mean no filter, so only closed 103 drops out.
                Assert.Equal(new[] { 101, 102, 104 }, Open(db, 0, BxCoreUtility.NULL_Date, null, 0, 0));
                // An empty counter name is no filter either.
                Assert.Equal(new[] { 102 }, Open(db, 102, BxCoreUtility.NULL_Date, "", 0, 0));
                Assert.Equal(new[] { 101, 104 }, Open(db, 0, new DateTime(2026, 12, 1), null, 0, 0));
                Assert.Equal(new[] { 102, 104 }, Open(db, 0, BxCoreUtility.NULL_Date, "Ben", 0, 0));
                // User 7 counts 101 and 103, but 103 is closed.
                Assert.Equal(new[] { 101 }, Open(db, 0, BxCoreUtility.NULL_Date, null, 7, 0));
                Assert.Equal(new[] { 101, 104 }, Open(db, 0, BxCoreUtility.NULL_Date, null, 0, 1));
                // All filters combine, and only 104 is open, dated the 1st, counted by user 8, in
                // branch 1.
                Assert.Equal(new[] { 104 }, Open(db, 0, new DateTime(2026, 12, 1), "Ben", 8, 1));
            }
        }

        [Fact]
        public void APageHoldsMaxCountRowsAndTheTotalCountsAllMatches()
        {
            using (var db = new TestDatabase())
            {
                for (int docNum = 1; docNum <= 5; docNum++)
                    AddCounting(db, docNum, "O", 1, 7, "Anna", 1);
                AddCounting(db, 6, "C", 1, 7, "Anna", 1);

                Tuple<BxMobileLMSDataSets.BxMobileLMSDataSet.InventoryCountingDataTable, int> page = myService.InventoryCountingDocuments_QueryOpen(db.Session, 0, BxCoreUtility.NULL_Date, null, 0, 0, 2, 3);
                // Five open rows at 2 per page: page 3 holds only the fifth, and the closed sixth
                // is never counted.
                Assert.Equal(new[] { 5 }, page.Item1.Select(c => c.DocNumSBO));
                Assert.Equal(5, page.Item2);
                page = myService.InventoryCountingDocuments_QueryOpen(db.Session, 0, BxCoreUtility.NULL_Date, null, 0, 0, 2, 0);
                // Page 0 gives the first two rows.
                Assert.Equal(new[] { 1, 2 }, page.Item1.Select(c => c.DocNumSBO));
                Assert.Equal(5, page.Item2);
                // A number that matches nothing gives a total of 0.
                Assert.Equal(0, myService.InventoryCountingDocuments_QueryOpen(db.Session, 99, BxCoreUtility.NULL_Date, null, 0, 0, 2, 1).Item2);
            }
        }
    }
}
