/*
 * Checks business-partner lookups and the data layer beneath them against a TestDatabase. Partners
 * are written straight into OCRD with AddPartner and read back through the partner object that
 * Partners takes from the factory for a given transaction. The last test writes mobile transaction
 * heads through BxADONETTransaction and reads them back in a later transaction. Which rows survive
 * shows which work was committed, and the columns left unset show how nulls come back.
 */
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSBOImplementations;
using BxMobileLMSDataSets;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Tests
{
    /// <summary>Business partners, and the rules of the data layer that every job rests on.</summary>
    public class FoundationTests
    {
        /// <summary>
        /// Writes a partner with only code, name and type given; the search tests rely on the type
        /// being C or S.
        /// </summary>
        private static void AddPartner(TestDatabase db, string code, string name, string type)
        {
            db.Execute("INSERT INTO [OCRD] ([CardCode], [CardName], [CardType]) VALUES (@p0, @p1, @p2)", code, name, type);
        }

        /// <summary>
        /// Asks the factory for a partner object bound to the given transaction; the tests ask
        /// afresh for each call instead of holding one.
        /// </summary>
        private static BoBusinessPartnersImpl Partners(BxIDALTransaction tx)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetBusinessPartners(tx);
        }

        [Fact]
        public void BusinessPartnersAreFoundByCardCodesAndType()
        {
            using (var db = new TestDatabase())
            {
                AddPartner(db, "C1", "Customer One", "C");
                AddPartner(db, "S1", "Supplier One", "S");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    Assert.Equal("Customer One", Partners(tx).GetByCardCode("C1").CardNameSBO);
                    // An unknown code gives null.
                    Assert.Null(Partners(tx).GetByCardCode("X"));
                    // Codes come back in no set order, so they are sorted before comparing; the
                    // unknown X is simply left out.
                    Assert.Equal(new[] { "C1", "S1" }, Partners(tx).QueryByCardCodes(new System.Collections.Generic.List<string> { "S1", "C1", "X" }).Select(p => p.CardCodeSBO).OrderBy(c => c));
                    // Both codes exist, but only S1 has the supplier type, so the type filter
                    // leaves one row.
                    Assert.Equal("S1", Partners(tx).QueryByCardCodesAndType(new System.Collections.Generic.List<string> { "S1", "C1" }, VVCardTypesEnum.Supplier).Single().CardCodeSBO);
                    // An empty code list gives an empty result, not null.
                    Assert.Empty(Partners(tx).QueryByCardCodes(new System.Collections.Generic.List<string>()));
                }
            }
        }

        [Fact]
        public void SearchByCodeOrNameKeepsToTheTypeAndTheRowLimit()
        {
            using (var db = new TestDatabase())
            {
                for (int i = 0; i < 4; i++)
                    AddPartner(db, "C" + i, "Customer " + i, "C");
                AddPartner(db, "CQ", "O'Brien Ltd", "C");
                AddPartner(db, "S1", "Supplier Customer", "S");
                // The search below expects this setting to cap the rows returned: five customers
                // match, but only 3 come back.
                db.Setting("BXMMNDTD", "3");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    // Empty search text matches every customer: C0 to C3 plus CQ make five, cut to
                    // 3 by the setting.
                    Assert.Equal(3, Partners(tx).QueryByCodeOrNamePartAndType("", VVCardTypesEnum.Customer).Count);
                    // The apostrophe in the search text must match literally, finding only CQ.
                    Assert.Equal("CQ", Partners(tx).QueryByCodeOrNamePartAndType("O'Bri", VVCardTypesEnum.Customer).Single().CardCodeSBO);
                    // The customers whose names contain the text are left out by the supplier
                    // type, leaving S1.
                    Assert.Equal("S1", Partners(tx).QueryByCodeOrNamePartAndType("Customer", VVCardTypesEnum.Supplier).Single().CardCodeSBO);
                    // No match gives null here, unlike the empty list QueryByCardCodes gives for
                    // no codes.
                    Assert.Null(Partners(tx).QueryByCodeOrNamePartAndType("nobody", VVCardTypesEnum.Customer));
                }
            }
        }

        [Fact]
        public void RowsKeepTheirNullsAndUncommittedWorkIsRolledBack()
        {
            using (var db = new TestDatabase())
            {
                var seq = new BxADONETSequenceService();
                string kept;
                using (var tx = new BxADONETTransaction(db.Session, false))
                {
                    MobileTransactionHeadRow head = BxMobileLMSDataSet.Me.NewMobileTransactionHeadDataTable().NewMobileTransactionHeadRow();
                    BxCoreUtility.SetCodeAndName(head, seq.GetNextNumber(), false);
                    head.IsDraft = true;
                    tx.InsertDataRow(head);
                    kept = head.Code;
                    // Rollback after Commit does not undo the insert, since the read below still
                    // finds this head.
                    tx.Commit();
                    tx.Rollback();
                }
                // This transaction is disposed without Commit, and the single row found below
                // shows its insert was dropped.
                using (var tx = new BxADONETTransaction(db.Session, false))
                {
                    MobileTransactionHeadRow head = BxMobileLMSDataSet.Me.NewMobileTransactionHeadDataTable().NewMobileTransactionHeadRow();
                    BxCoreUtility.SetCodeAndName(head, seq.GetNextNumber(), false);
                    tx.InsertDataRow(head);
                }
                using (var tx = new BxADONETTransaction(db.Session, false))
                {
                    // No filters are given, so Single proves that only the committed head exists.
                    MobileTransactionHeadDataTable heads = tx.QueryDataTable<MobileTransactionHeadDataTable>(null, null);
                    MobileTransactionHeadRow head = heads.Single();
                    Assert.Equal(kept, head.Code);
                    Assert.True(head.IsDraft);
                    // Columns never set come back as null for strings and as the BxCoreUtility
                    // NULL_ markers for numbers and dates.
                    Assert.Null(head.CardCode);
                    Assert.Equal(BxCoreUtility.NULL_Int, head.EmployeeID);
                    Assert.Equal(BxCoreUtility.NULL_Date, head.ProcessingDate);
                    // The sequence has moved on past the committed code and hands out a different
                    // number.
                    Assert.NotEqual(kept, seq.GetNextNumber());
                }
            }
        }
    }
}
