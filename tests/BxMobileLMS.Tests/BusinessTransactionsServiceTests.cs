/*
 * Tests the BxMobileLMSBusinessTransactions service against a fresh TestDatabase in each test.
 * PrepareHead writes heads of mobile transactions through BoMobileTransactionsImpl, as the program
 * prepares them, and the service then reads, queries, navigates and groups them. AddUserQuery
 * writes user queries into OUQR and OQCN, and the service runs them with their [%1] to [%4]
 * placeholders filled. A subclass reaches the protected MakeUserFriendlierSAPMessage to check how
 * SAP errors are reworded. The rows a test needs are committed or executed before the service
 * reads them through db.Session or a BxADONETTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Tests
{
    /// <summary>The service with a session: mobile transaction heads, user queries and SAP messages.</summary>
    public class BusinessTransactionsServiceTests
    {
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        /// <summary>A goods receipt head on a purchase order with one line and one entry, prepared as the program does.</summary>
        private static string PrepareHead(TestDatabase db, string cardCode, int purchaseOrder)
        {
            // Every call writes the same item I1; OR IGNORE skips the insert when it breaks a
            // constraint, so later calls in the same test keep the first row.
            db.Execute("INSERT OR IGNORE INTO [OITM] ([ItemCode], [ItemName]) VALUES ('I1', 'Item One')");
            using (var tx = new BxADONETTransaction(db.Session, false))
            {
                var seq = new BxADONETSequenceService();
                BoMobileTransactionsImpl transactions = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx);
                var p = new MobileTransactionParameters
                {
                    DocType = VVDocumentTypeEnum.itGoodsReceiptPO, BaseDocType = VVDocumentTypeEnum.ist_PurchaseOrder, BaseDocEntry = purchaseOrder,
                    BaseDocLine = 0, CardCode = cardCode, ItemCode = "I1", Quantity = 2, EmployeeID = 7, DocDate = new DateTime(2026, 12, 1)
                };
                // The head comes first because its code is given to the lines. The lines step
                // takes the parameter list by ref, and its result is what the entries step needs,
                // so the three calls keep this order.
                string headCode = transactions.PrepareMobileTransactionHead(p, seq);
                var parameters = new List<MobileTransactionParameters> { p };
                transactions.PrepareMobileTransactionEntries(parameters, transactions.PrepareMobileTransactionLines(ref parameters, headCode, seq), seq);
                // Committed so that the head, line and entry rows stay in the database for the
                // service calls that follow.
                tx.Commit();
                return headCode;
            }
        }

        internal static void AddUserQuery(TestDatabase db, string name, string group, string sql)
        {
            // Keys are COUNT(*) + 1, so categories and queries are numbered 1, 2, 3 in the order
            // they are written. The query row finds its category by name, and the values are bound
            // as @p0, @p1 and @p2 in argument order.
            db.Execute("INSERT OR IGNORE INTO [OQCN] ([CategoryId], [CatName]) VALUES ((SELECT COUNT(*) + 1 FROM [OQCN]), @p0)", group);
            db.Execute("INSERT INTO [OUQR] ([IntrnalKey], [QCategory], [QName], [QString]) VALUES ((SELECT COUNT(*) + 1 FROM [OUQR]),"
                + " (SELECT [CategoryId] FROM [OQCN] WHERE [CatName] = @p0), @p1, @p2)", group, name, sql);
        }

        [Fact]
        public void HeadsAreReadQueriedAndNavigated()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OCRD] ([CardCode], [CardName], [CardType]) VALUES ('S1', 'Supplier One', 'S')");
                string first = PrepareHead(db, "S1", 1), second = PrepareHead(db, "S1", 2), last = PrepareHead(db, "S2", 3);

                // CardName is filled from the OCRD row inserted for S1, and the head's single line
                // holds the single entry with the quantity 2 given in PrepareHead.
                MobileTransactionHeadRow head = myService.MobileTransactionHeads_GetForHeadCode(db.Session, first, true, true, true);
                Assert.Equal("Supplier One", head.CardName);
                Assert.Equal(2m, head.Lines.Single().Entries.Single().Quantity);
                Assert.Null(myService.MobileTransactionHeads_GetForHeadCode(db.Session, "none", false, false, false));
                // The unknown code is dropped, and the heads come back with first before last, not
                // in the order of the list passed.
                Assert.Equal(new[] { first, last }, myService.MobileTransactionHeads_QueryForHeadCodes(db.Session, new List<string> { last, "none", first }, true, false, false).Select(h => h.Code));

                Assert.Equal(second, myService.MobileTransactionHeads_Navigate(db.Session, BxNavigationType.Next, first, out BxNavigationResultType result));
                Assert.Equal(BxNavigationResultType.Ok, result);
                // Last needs no current code, so null is passed. Next from the last head wraps
                // round to the first, and the result reports it as FirstRecord instead of Ok.
                Assert.Equal(last, myService.MobileTransactionHeads_Navigate(db.Session, BxNavigationType.Last, null, out result));
                Assert.Equal(first, myService.MobileTransactionHeads_Navigate(db.Session, BxNavigationType.Next, last, out result));
                Assert.Equal(BxNavigationResultType.FirstRecord, result);
            }
        }

        [Fact]
        public void OpenHeadsAreGroupedByCardCodeAndSetToPending()
        {
            using (var db = new TestDatabase())
            {
                string a = PrepareHead(db, "S1", 1), b = PrepareHead(db, "S2", 2), c = PrepareHead(db, "S1", 3), converted = PrepareHead(db, "S1", 4);
                // Status 2 is what the test expects back as tsConverted at the end; it is set
                // straight in the table to give one head that is no longer open.
                db.Execute("UPDATE [MobileTransactionHead] SET [TransactionStatus] = 2 WHERE [Code] = @p0", converted);

                // The converted head is left out of the groups. The others are grouped under their
                // card code in the order they were passed, a then c for S1, and each comes with
                // its lines.
                Dictionary<string, List<MobileTransactionHeadRow>> groups = myService.GetTransactionHeadRowsGroupedByCardCodeAndSetToPending(db.Session, new List<string> { a, b, c, converted });

                Assert.Equal(new[] { a, c }, groups["S1"].Select(h => h.Code));
                Assert.Equal(b, groups["S2"].Single().Code);
                Assert.All(groups.Values.SelectMany(h => h), h => Assert.NotEmpty(h.Lines));
                List<MobileTransactionHeadRow> stored = myService.MobileTransactionHeads_QueryForHeadCodes(db.Session, new List<string> { a, b, c, converted }, false, true, true);
                // Reading back shows that grouping also stored the status: the three open heads
                // became tsPending and the converted one kept its status; the entry of a was set
                // to pending as well.
                Assert.Equal(new[] { VVTransactionStatusEnum.tsPending, VVTransactionStatusEnum.tsPending, VVTransactionStatusEnum.tsPending, VVTransactionStatusEnum.tsConverted },
                    stored.Select(h => h.TransactionStatus));
                Assert.Equal(VVTransactionStatusEnum.tsPending, stored[0].Lines.Single().Entries.Single().TransactionStatus);
            }
        }

        [Fact]
        public void AdditionalExpensesComeFromTheStoredQueries()
        {
            using (var db = new TestDatabase())
            {
                // [%1] and [%2] are compared with 7 and T'1, so the quote in T'1 must come out
                // doubled in the SQL. As the expected values show, [%3] becomes the head code and
                // [%4] the listed heads joined by '#'.
                AddUserQuery(db, "bx_mobile_wh9_document_additionalexpenses", "BXMOBILEWH9",
                    "SELECT 1 AS [ExpnsCode], 12.5 AS [LineTotal], [%3] AS [HeadCode], [%4] AS [Heads], NULL AS [Remarks] WHERE [%1] = 7 AND [%2] = 'T''1'");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    // The last argument picks the query: false asks for the document-lines query,
                    // which is not stored yet, so the result is null rather than an empty list.
                    Assert.Null(myService.UserQueries_GetDocumentAdditionalExpenses(tx, 7, "T'1", "H1", null, false));

                    Dictionary<string, object> expense = myService.UserQueries_GetDocumentAdditionalExpenses(tx, 7, "T'1", "H1", new List<string> { "H1", "H2" }, true).Single();
                    // Integer columns come back as long, and the columns keep the order of the
                    // SELECT, as the Values and Keys checks show.
                    Assert.Equal(new object[] { 1L, 12.5, "H1", "H1#H2", null }, expense.Values);
                    Assert.Equal(new[] { "ExpnsCode", "LineTotal", "HeadCode", "Heads", "Remarks" }, expense.Keys);
                    // With employee 8 the WHERE clause matches nothing, which gives an empty list,
                    // unlike the null for a missing query.
                    Assert.Empty(myService.UserQueries_GetDocumentAdditionalExpenses(tx, 8, "T'1", "H1", new List<string>(), true));
                }

                // A query with the same name in another category must not be picked: every line
                // below has HeadCode H1, not 'wrong group'.
                AddUserQuery(db, "bx_mobile_wh9_documentlines_additionalexpenses", "OTHER", "SELECT 'wrong group' AS [HeadCode]");
                AddUserQuery(db, "bx_mobile_wh9_documentlines_additionalexpenses", "BXMOBILEWH9", "SELECT [%3] AS [HeadCode], 0 AS [LineNum] UNION ALL SELECT [%3], 1[%4]");
                AddUserQuery(db, "named", "OTHER", "SELECT @Name AS [N]");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    List<Dictionary<string, object>> lines = myService.UserQueries_GetDocumentAdditionalExpenses(tx, 7, "T1", "H1", null, false);
                    Assert.Equal(new object[] { 0L, 1L }, lines.Select(l => l["LineNum"]));
                    Assert.All(lines, l => Assert.Equal("H1", l["HeadCode"]));
                    // Named parameters are bound as given, so the apostrophe in O'Brien comes back
                    // unchanged.
                    Assert.Equal("O'Brien", myService.UserQueryExecute(tx, "named", "OTHER", new Dictionary<string, object> { { "Name", "O'Brien" } }, null).Single()["N"]);
                }
            }
        }

        [Fact]
        public void CreationTypesAreReadPerHeadWhenTheQueryExists()
        {
            using (var db = new TestDatabase())
            {
                var heads = new List<string> { "H1", "H2", "H3" };
                // With no creation-types query stored, the result is null.
                Assert.Null(myService.UserQueries_GetDocumentCreationTypesForHeadCodes(db.Session, heads, 7, "T1"));

                AddUserQuery(db, "bx_mobile_wh9_document_creationtypes", "BXMOBILEWH9",
                    "SELECT CASE [%3] WHEN 'H2' THEN 1 ELSE 0 END AS [CreationType], [%3] AS [HeadCode] WHERE [%3] <> 'H3' AND [%1] = 7 AND [%2] = 'T1'");
                Dictionary<string, int> creationTypes = myService.UserQueries_GetDocumentCreationTypesForHeadCodes(db.Session, heads, 7, "T1");
                // Each row maps its HeadCode to its CreationType. H3 is filtered out by the query,
                // so it has no key at all, and the values 0 and 1 stand for CreationType.Mobile
                // and WebBased.
                Assert.Equal(new Dictionary<string, int> { { "H1", (int)CreationType.Mobile }, { "H2", (int)CreationType.WebBased } }, creationTypes);
            }
        }

        /// <summary>
        /// Exposes the protected MakeUserFriendlierSAPMessage so that the test can call it.
        /// </summary>
        private class ServiceWithSAPMessages : BxMobileLMSBusinessTransactions
        {
            public bool Friendlier(Exception ex, BxISBODITransaction sboTx, int branchId)
            {
                return MakeUserFriendlierSAPMessage(ex, sboTx, branchId);
            }
        }

        [Fact]
        public void SAPErrorsBecomePlainMessagesAndNoErrorIsLost()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OBPL] ([BPLId], [BPLName], [Disabled]) VALUES (3, 'North', 'N')");
                var service = new ServiceWithSAPMessages();
                using (BxISBODITransaction sboTx = service.StartSBODITransaction(db.Session, false))
                {
                    var sapError = new Exception("***SBO***Quantity falls into negative inventory");
                    Exception friendlier = Assert.Throws<Exception>(() => service.Friendlier(sapError, sboTx, 3));
                    // The ***SBO*** prefix is cut off and the name of business place 3 is put in
                    // front; the original exception is kept as the inner one.
                    Assert.Equal("Business place North: Quantity falls into negative inventory", friendlier.Message);
                    Assert.Same(sapError, friendlier.InnerException);
                    // Branch 0 gives the message without a business place.
                    Assert.Equal("Quantity falls into negative inventory", Assert.Throws<Exception>(() => service.Friendlier(sapError, sboTx, 0)).Message);

                    // This exception, which is not a SAP message, makes the method return true
                    // instead of throwing.
                    Assert.True(service.Friendlier(new InvalidOperationException("database is locked"), sboTx, 3));
                }
            }
        }
    }
}
