/*
 * Checks the printer maintenance calls of the service against a TestDatabase. Data tables are
 * filled with new, changed or deleted rows and handed to the update calls, which write generated
 * codes back into the rows; the data is then read again through the query calls. Employee printers
 * and printer layouts link printers by code to employees and layout sets, and the active flag
 * filters printers when a query asks for active ones only.
 */
using System;
using System.Linq;
using BxDALforADONET;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Tests
{
    /// <summary>Printers, the printers of employees, layout sets and printer layouts through the service.</summary>
    public class PrintersTests
    {
        /// <summary>
        /// Shared by all tests; each call passes the test's own session.
        /// </summary>
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        /// <summary>
        /// Rows start without a code so the update assigns one; a name starting with 'Old' makes
        /// the row inactive.
        /// </summary>
        private static PrintersDataTable NewPrinters(params string[] names)
        {
            var printers = new PrintersDataTable();
            foreach (string name in names)
                printers.Rows.Add(null, name, !name.StartsWith("Old"));
            return printers;
        }

        /// <summary>
        /// Writes a printer directly in SQL, with Active as 'Y' or 'N' and a chosen code.
        /// </summary>
        private static void AddPrinter(TestDatabase db, string code, string name, string active)
        {
            db.Execute("INSERT INTO [Printers] ([Code], [Name], [Active]) VALUES (@p0, @p1, @p2)", code, name, active);
        }

        [Fact]
        public void PrintersAndLayoutsAreWrittenAndQueried()
        {
            using (var db = new TestDatabase())
            {
                PrintersDataTable printers = NewPrinters("Front", "Old back");
                // The update writes the new codes back into the rows: 1 for Front and 2 for Old
                // back.
                myService.Printers_UpdatePrinters(db.Session, printers);
                string front = printers[0].Code;
                Assert.Equal(new[] { "1", "2" }, printers.Select(p => p.Code));
                Assert.Equal("Old back", myService.Printers_GetByCode(db.Session, "2").Name);
                // With false, inactive printers such as Old back are listed too.
                Assert.Equal(new[] { "Front", "Old back" }, myService.Printers_QueryAll(db.Session, false).Select(p => p.Name));

                var empPrinters = new EmployeePrintersDataTable();
                // The fourth column is the printer code; employees 8 and 7 both start with printer
                // 2.
                empPrinters.Rows.Add(null, null, null, "2");
                myService.EmployeePrinters_UpdatePrintersForEmployeeID(db.Session, 8, empPrinters);
                empPrinters = new EmployeePrintersDataTable();
                empPrinters.Rows.Add(null, null, null, "2");
                myService.EmployeePrinters_UpdatePrintersForEmployeeID(db.Session, 7, empPrinters);
                empPrinters = myService.EmployeePrinters_QueryForEmployeeID(db.Session, 7);
                // Changing the queried row and updating again moves employee 7 to Front, while
                // employee 8 keeps printer 2.
                empPrinters[0].PrinterCode = front;
                myService.EmployeePrinters_UpdatePrintersForEmployeeID(db.Session, 7, empPrinters);
                Assert.Equal(front, myService.EmployeePrinters_QueryForEmployeeID(db.Session, 7).Single().PrinterCode);
                // EmployeeID is set from the call's argument, though the added row left it null.
                Assert.Equal(7, myService.EmployeePrinters_QueryForEmployeeID(db.Session, 7).Single().EmployeeID);
                Assert.Equal("Front", myService.Printers_QueryPrintersForEmployeeID(db.Session, 7, false).Single().Name);
                Assert.Equal("Old back", myService.Printers_QueryPrintersForEmployeeID(db.Session, 8, false).Single().Name);

                var layoutSets = new PrintingLayoutSetDataTable();
                layoutSets.Rows.Add(null, "Labels");
                layoutSets.Rows.Add(null, "Invoices");
                myService.PrintingLayoutSet_UpdateLayoutSets(db.Session, layoutSets);
                string labels = layoutSets[0].Code;
                Assert.Equal("Labels", myService.PrintingLayoutSet_GetByCode(db.Session, labels).Name);
                // An unknown code yields null rather than throwing.
                Assert.Null(myService.PrintingLayoutSet_GetByCode(db.Session, "none"));
                Assert.Equal(2, myService.PrintingLayoutSet_QueryAll(db.Session).Count);

                var layouts = new PrinterLayoutsDataTable();
                // The fourth column is the layout set code; Labels goes to Front, and Invoices to
                // printer 2.
                layouts.Rows.Add(null, null, null, labels);
                myService.PrinterLayouts_UpdatePrinterLayouts(db.Session, front, layouts);
                layouts = new PrinterLayoutsDataTable();
                layouts.Rows.Add(null, null, null, layoutSets[1].Code);
                myService.PrinterLayouts_UpdatePrinterLayouts(db.Session, "2", layouts);
                Assert.Equal(labels, myService.PrinterLayouts_QueryForPrinter(db.Session, front).Single().LayoutSetCode);
                Assert.Equal(front, myService.PrinterLayouts_QueryForLayoutSet(db.Session, labels).Single().PrinterCode);
                Assert.Equal(2, myService.PrinterLayouts_QueryAll(db.Session).Count);
                // Layout sets can also be reached from a printer through its printer layouts.
                Assert.Equal("Labels", myService.PrintingLayoutSet_QueryForPrinter(db.Session, front).Single().Name);
            }
        }

        [Fact]
        public void UpdatesFollowTheRowStatesAndAFailedUpdateRollsBack()
        {
            using (var db = new TestDatabase())
            {
                AddPrinter(db, "8", "Eight", "Y");
                AddPrinter(db, "9", "Nine", "Y");
                AddPrinter(db, "10", "Ten", "Y");
                // Printers written directly come back in the order 8, 9, 10.
                PrintersDataTable printers = myService.Printers_QueryAll(db.Session, false);
                Assert.Equal(new[] { "8", "9", "10" }, printers.Select(p => p.Code));
                // A modified, a deleted and an added row are handled together in one update call.
                printers[0].Name = "Eight renamed";
                printers[1].Delete();
                printers.Rows.Add(null, "New", true);
                myService.Printers_UpdatePrinters(db.Session, printers);
                // Nine is gone, and Eight keeps its place under the new name.
                Assert.Equal(new[] { "New", "Eight renamed", "Ten" }, myService.Printers_QueryAll(db.Session, false).Select(p => p.Name));

                PrintersDataTable failing = NewPrinters("Lost");
                // The added row reuses the existing code 10, so its insert fails.
                failing.Rows.Add("10", "Duplicate", true);
                // The whole update fails, and the listing after it shows that Lost was not kept
                // either.
                Assert.ThrowsAny<Exception>(() => myService.Printers_UpdatePrinters(db.Session, failing));
                Assert.Equal(new[] { "New", "Eight renamed", "Ten" }, myService.Printers_QueryAll(db.Session, false).Select(p => p.Name));
                PrintersDataTable next = NewPrinters("Next");
                myService.Printers_UpdatePrinters(db.Session, next);
                // Next receives code 2, so whatever code the failed call gave Lost did not stay
                // taken.
                Assert.Equal("2", next[0].Code);
            }
        }

        [Fact]
        public void OnlyActivePrintersAreGivenOnRequest()
        {
            using (var db = new TestDatabase())
            {
                AddPrinter(db, "1", "On", "Y");
                AddPrinter(db, "2", "Off", "N");
                // Employee 7 is linked to both the active and the inactive printer.
                db.Execute("INSERT INTO [EmployeePrinters] ([Code], [EmployeeID], [PrinterCode]) VALUES ('1', 7, '1'), ('2', 7, '2')");
                Assert.Equal(new[] { "On" }, myService.Printers_QueryAll(db.Session, true).Select(p => p.Name));
                Assert.Equal(new[] { "On" }, myService.Printers_QueryPrintersForEmployeeID(db.Session, 7, true).Select(p => p.Name));
                // With false, both linked printers are returned.
                Assert.Equal(2, myService.Printers_QueryPrintersForEmployeeID(db.Session, 7, false).Count);
                // The business object layer is called directly here, inside a transaction on the
                // session.
                using (var tx = new BxADONETTransaction(db.Session, true))
                {
                    // With true, the inactive printer 2 is not found and null is returned.
                    Assert.Null(BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).GetPrinterByCode("2", true));
                    Assert.Equal("On", BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).GetPrinterByCode("1", true).Name);
                }
            }
        }
    }
}
