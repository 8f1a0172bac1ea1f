/*
 * These tests read serial-number master data, bins, allocations and unnumbered serials through the
 * serial-number business object, on rows seeded per test. Reads run in ADO.NET transactions.
 * UpdateEmptySerials runs in a DI API transaction that is committed. A second DI transaction then
 * reads the value back through SerialNumberDetailsService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSBOImplementations;
using Xunit;

namespace BxMobileLMS.Tests
{
    /// <summary>Serial numbers: master data, bins, allocations and serials that have no number yet.</summary>
    public class SerialNumbersTests
    {
        private static BoSerialNumbersImpl Sn(BxIDALTransaction tx)
        {
            return BxMobileLMSBOFactoryImpl.Me.GetSerialNumbers(tx);
        }

        /// <summary>Item S (managed on every transaction) has serial 1 numbered M1 and serials 2 and 3 without a number; item T has serial 4.</summary>
        private static TestDatabase Db()
        {
            var db = new TestDatabase();
            MobileTransactionsTests.Items(db, "S");
            // Item T is inserted directly rather than through the Items helper, so it has only a
            // code and MngMethod 'N'.
            db.Execute("INSERT INTO [OITM] ([ItemCode], [MngMethod]) VALUES ('T', 'N')");
            // Serial 2 has a NULL MnfSerial and serial 3 an empty one. The tests below treat both
            // as having no number. 'M1' appears for both S and T.
            db.Execute("INSERT INTO [OSRN] ([AbsEntry], [ItemCode], [SysNumber], [DistNumber], [MnfSerial]) VALUES " +
                "(1, 'S', 1, 'D1', 'M1'), (2, 'S', 2, 'D2', NULL), (3, 'S', 3, 'D3', ''), (4, 'T', 1, 'C4', 'M1')");
            return db;
        }

        [Fact]
        public void SerialsAreFoundByItemSerialNumberAndEntry()
        {
            using (var db = Db())
            {
                // Entries 10 to 1010 add 1001 serials of item U. Querying entries 1 to 1010 then
                // finds 4 + 1001 = 1005, because entries 5 to 9 do not exist.
                db.Execute("WITH RECURSIVE n(x) AS (SELECT 10 UNION ALL SELECT x + 1 FROM n WHERE x < 1010) " +
                    "INSERT INTO [OSRN] ([AbsEntry], [ItemCode], [DistNumber]) SELECT x, 'U', 'U' || x FROM n");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    Assert.Equal(4, Sn(tx).GetByItemCodeAndSerialNumber("T", "M1").AbsEntrySBO);
                    // 'M1' belongs to both S and T. With no item given, serial 1 is returned.
                    Assert.Equal(1, Sn(tx).GetByItemCodeAndSerialNumber(null, "M1").AbsEntrySBO);
                    // A null serial number matches serial 2, whose MnfSerial is NULL. Item T has
                    // no such serial, so the next call returns null.
                    Assert.Equal(2, Sn(tx).GetByItemCodeAndSerialNumber("S", null).AbsEntrySBO);
                    Assert.Null(Sn(tx).GetByItemCodeAndSerialNumber("T", null));
                    Assert.Equal("D3", Sn(tx).GetByAbsEntry(3, true).DistNumber);
                    Assert.Null(Sn(tx).GetByAbsEntry(9, false));
                    // The flag decides whether a missing entry gives null or an exception carrying
                    // this message.
                    Assert.Equal("No serial number found for AbsEntry 9.", Assert.Throws<Exception>(() => Sn(tx).GetByAbsEntry(9, true)).Message);

                    Assert.Equal(new[] { 4, 1 }, Sn(tx).QueryByAbsEntry(new List<int> { 1, 4 }).Select(r => r.AbsEntrySBO));
                    Assert.Equal(1005, Sn(tx).QueryByAbsEntry(Enumerable.Range(1, 1010).ToList()).Count);
                    // Asking S for 'M1' also returns the unnumbered serials 2 and 3. The result is
                    // sorted because its order is not part of the check.
                    Assert.Equal(new[] { 1, 2, 3 }, Sn(tx).QueryByItemCodeAndSerialNumbers("S", new List<string> { "M1" }).Select(r => r.AbsEntrySBO).OrderBy(e => e));
                    Assert.Equal(new[] { 4 }, Sn(tx).QueryByItemCodeAndSerialNumbers("T", new List<string> { "M1", "M2" }).Select(r => r.AbsEntrySBO));
                    var byItem = new BxDictionary<string, List<string>> { { "S", new List<string> { "M1" } }, { "T", new List<string> { "M1" } } };
                    Assert.Equal(new[] { 4, 1 }, Sn(tx).QueryByItemCodeAndSerialNumbers(byItem).Select(r => r.AbsEntrySBO));
                }
            }
        }

        [Fact]
        public void BinsAndAllocationsAreFoundForSerials()
        {
            using (var db = Db())
            {
                db.Execute("INSERT INTO [OSBQ] ([AbsEntry], [ItemCode], [SnBMDAbs], [BinAbs], [WhsCode], [OnHandQty]) VALUES " +
                    "(1, 'S', 1, 10, 'W1', 1), (2, 'S', 2, 11, 'W1', 0), (3, 'S', 2, 12, 'W1', 1)");
                db.Execute("INSERT INTO [ITL1] ([LogEntry], [ItemCode], [MdAbsEntry], [AllocQty]) VALUES (50, 'S', 1, 1), (51, 'S', 2, 0)");
                db.Execute("INSERT INTO [OITL] ([LogEntry], [ApplyType], [ApplyEntry]) VALUES (50, 17, 3300), (51, 17, 3301)");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    // Serial 2 has bin 11 with 0 on hand and bin 12 with 1, and maps to 12.
                    // Serials 3 and 4 have no OSBQ row and map to 0. Results are grouped by item
                    // code.
                    BxDictionary<string, BxDictionary<int, int>> bins = Sn(tx).GetBinLocationsForSerials(new List<int> { 1, 2, 3, 4 });
                    Assert.Equal(new[] { "S:1=10", "S:2=12", "S:3=0", "T:4=0" }, bins.SelectMany(i => i.Value.Select(s => i.Key + ":" + s.Key + "=" + s.Value)).OrderBy(t => t));

                    // Keys pair the entry with its MnfSerial, so null and "" stay separate keys.
                    // Serial 1 has AllocQty 1 through log 50, which gives OITL ApplyType and
                    // ApplyEntry joined by '*'. Serial 2 has AllocQty 0 and gets "".
                    var picking = Sn(tx).GetBinLocationsForPickingSerials(new List<int> { 1, 2, 3 })["S"];
                    Assert.Equal(Tuple.Create(10, "17*3300"), picking[Tuple.Create(1, "M1")]);
                    Assert.Equal(Tuple.Create(12, ""), picking[Tuple.Create(2, (string)null)]);
                    Assert.Equal(Tuple.Create(0, ""), picking[Tuple.Create(3, "")]);
                }
            }
        }

        [Fact]
        public void SerialsWithoutNumberAreFoundInStockAndNumberedThroughTheDIAPI()
        {
            using (var db = Db())
            {
                db.Execute("INSERT INTO [OSRQ] ([MdAbsEntry], [ItemCode], [SysNumber], [WhsCode], [Quantity], [CommitQty]) VALUES " +
                    "(1, 'S', 1, 'W1', 1, 0), (2, 'S', 2, 'W1', 1, 0), (3, 'S', 3, 'W1', 1, 1), (3, 'S', 3, 'W2', 1, 0)");
                db.Execute("INSERT INTO [OSBQ] ([AbsEntry], [ItemCode], [SnBMDAbs], [BinAbs], [WhsCode], [OnHandQty]) VALUES (1, 'S', 3, 12, 'W1', 1), (2, 'S', 1, 12, 'W1', 1)");
                db.Execute("INSERT INTO [OBPL] ([BPLId]) VALUES (1), (2)");
                db.Execute("INSERT INTO [OWHS] ([WhsCode], [BPLid]) VALUES ('W1', 1), ('W2', 2)");
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    // In W1, serial 3 has CommitQty 1, so only 2 is returned. Serial 3 still
                    // reaches the result through W2, which belongs to branch 2 in OWHS.
                    Assert.Equal(new[] { 2 }, Sn(tx).GetEmptySerialEntries(BxCoreUtility.NULL_Int, "W1", "S", 1));
                    Assert.Equal(new[] { 3 }, Sn(tx).GetEmptySerialEntries(BxCoreUtility.NULL_Int, null, "S", 2));
                    Assert.Equal(new[] { 2, 3 }, Sn(tx).GetEmptySerialEntries(BxCoreUtility.NULL_Int, null, "S", 0));
                    // Bin 12 holds serials 3 and 1, but serial 1 has a number, so only 3 is
                    // returned.
                    Assert.Equal(new[] { 3 }, Sn(tx).GetEmptySerialEntries(12, "W1", "S", 1));
                    Assert.Equal(new[] { 2, 3 }, BxMobileLMSBOFactoryImpl.Me.GetWarehouseItems(tx).GetStockForEmptySerialItem("W1", new List<string> { "S" }, true, 0).Select(q => q.MDAbsEntrySBO));
                }
                using (var tx = new BxSBODITransaction(db.Session, false))
                {
                    // Entry 2 is mapped to the new number "N2". The change is committed so the
                    // next transaction can read it.
                    Sn(tx).UpdateEmptySerials(new BxDictionary<int, string> { { 2, "N2" } });
                    tx.Commit();
                }
                using (var tx = new BxSBODITransaction(db.Session, true))
                {
                    var service = (SAPbobsCOM.SerialNumberDetailsService)tx.Company.GetCompanyService().GetBusinessService(SAPbobsCOM.ServiceTypes.SerialNumberDetailsService);
                    Assert.Equal("N2", service.Get(new SAPbobsCOM.SerialNumberDetailParams { DocEntry = 2 }).SerialNumber);
                }
            }
        }
    }
}
