/*
 * Runs a goods receipt for a purchase order end to end on a SQLite file rebuilt on every run. It
 * builds the database from a schema script and adds the order through the SAPbobsCOM Company
 * object. It copies the order, with its item and supplier, into the database, prepares a mobile
 * transaction for two scanned quantities, lists the order lines through the handheld service and
 * posts the receipt. The order of steps matters: the schema must exist before any insert, the
 * order's DocEntry must be known before the database rows that reuse it, and the preparation must
 * be committed before the listing and the posting read it through its head code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BLServicesBaseInterfaces;
using BxDALforADONET;
using BxDALInterfaces;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using Microsoft.Data.Sqlite;
using SAPbobsCOM;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Example
{
    /// <summary>
    /// Plays the host's part: a goods receipt for a purchase order, prepared as a handheld would,
    /// shown through the handheld service and posted to the (stand-in) DI API.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // A company database made from the schema, and a session on it.
            string file = Path.Combine(Path.GetTempPath(), "bxmobilelms-example.db");
            // File.Delete does nothing when the file is missing; deleting the file left by an
            // earlier run lets the schema script start on an empty database.
            File.Delete(file);
            var session = new BxDBConnectionParams { ConnectionString = "Data Source=" + file, CompanyDB = "ExampleCompany" };
            using (var connection = new SqliteConnection(session.ConnectionString))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    // The script is read from the program's base directory, so
                    // BxMobileLMSSchema.sql must be copied next to the binaries.
                    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BxMobileLMSSchema.sql"));
                    command.ExecuteNonQuery();
                }
            }

            // The purchase order in the company (DI API), then with its item and supplier in the database.
            var company = new Company { CompanyDB = session.CompanyDB };
            company.Connect();
            var order = (Documents)company.GetBusinessObject(BoObjectTypes.oPurchaseOrders);
            order.CardCode = "S100";
            order.Lines.ItemCode = "A100";
            order.Lines.Quantity = 10;
            // A new Documents object starts with one current line; Lines.Add appends a second one
            // and makes it current, so the order gets two lines of A100, for 10 and for 5.
            order.Lines.Add();
            order.Lines.ItemCode = "A100";
            order.Lines.Quantity = 5;
            order.Add();
            // GetNewObjectKey returns the key of the order just added as a string; that number
            // becomes DocEntry in both OPOR and POR1, so the database rows match the Company's
            // order.
            int orderEntry = int.Parse(company.GetNewObjectKey());
            using (var tx = new BxADONETTransaction(session, false))
            {
                tx.GetRecordset("INSERT INTO [OITM] ([ItemCode], [ItemName], [ManBtchNum], [ManSerNum], [InvntItem]) VALUES ('A100', 'Screws', 'N', 'N', 'Y')").Dispose();
                tx.GetRecordset("INSERT INTO [OCRD] ([CardCode], [CardName], [CardType]) VALUES ('S100', 'Supplier', 'S')").Dispose();
                tx.GetRecordset("INSERT INTO [OPOR] ([DocEntry], [DocNum], [DocStatus], [CardCode]) VALUES (@p0, 1000, 'O', 'S100')", orderEntry).Dispose();
                // LineNum 0 and 1, OpenQty 10 and 5 and NumPerMsr 1 line up with the two Position
                // calls below and their ItemPerMsr of 1.
                tx.GetRecordset("INSERT INTO [POR1] ([DocEntry], [LineNum], [ItemCode], [WhsCode], [Quantity], [OpenQty], [LineStatus], [NumPerMsr]) VALUES"
                    + " (@p0, 0, 'A100', 'W01', 10, 10, 'O', 1), (@p0, 1, 'A100', 'W01', 5, 5, 'O', 1)", orderEntry).Dispose();
                // Committed so that the separate transaction below can read these rows.
                tx.Commit();
            }

            // A handheld scans 4 and 5 pieces against the two lines: a goods receipt transaction.
            string headCode;
            using (var tx = new BxADONETTransaction(session, false))
            {
                var seq = new BxADONETSequenceService();
                var positions = new List<MobileTransactionParameters> { Position(orderEntry, 0, 4), Position(orderEntry, 1, 5) };
                BoMobileTransactionsImpl transactions = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(tx);
                // The head is built from the first position only; both positions share its
                // supplier, document type and date.
                headCode = transactions.PrepareMobileTransactionHead(positions[0], seq);
                // The same seq serves the head, the lines and the entries. C# evaluates arguments
                // from left to right, so PrepareMobileTransactionEntries receives the list that
                // positions referred to before PrepareMobileTransactionLines ran.
                transactions.PrepareMobileTransactionEntries(positions, transactions.PrepareMobileTransactionLines(ref positions, headCode, seq), seq);
                tx.Commit();
            }

            // The handheld service shows the order's lines with what was prepared.
            var service = new BxMobileLMSBusinessTransactions();
            var handheldService = new BXMobileLMSBLL.BXMobileLMSBLL();
            var request = new BLRequestContext { AuthenticationContext = "handheld-1", ContextUser = "1" };
            // Both registrations use the request's AuthenticationContext as their key, and that is
            // the value the request carries into the call below.
            handheldService.Sessions[request.AuthenticationContext] = session;
            handheldService.FensanixScanBLLs[request.AuthenticationContext] = service;
            foreach (var line in handheldService.GetPurchaseOrderLines(request, orderEntry))
                Console.WriteLine("Purchase order line {0}: received {1}", line.LineNumber, line.Received);

            // Posted: the goods receipt PO as the DI API holds it.
            int receiptEntry = service.GoodsReceiptPOs_Post(session, new List<string> { headCode }, 1, "T1", false, null, 0, false)[0];
            var receipt = (Documents)company.GetBusinessObject(BoObjectTypes.oPurchaseDeliveryNotes);
            receipt.GetByKey(receiptEntry);
            Console.WriteLine("Goods receipt PO {0} for {1}:", receipt.DocEntry, receipt.CardCode);
            for (int i = 0; i < receipt.Lines.Count; i++)
            {
                // Lines properties read whichever line is current, so SetCurrentLine must come
                // before each read.
                receipt.Lines.SetCurrentLine(i);
                Console.WriteLine("  line {0}: {1} x {2} into {3}, from purchase order {4} line {5}",
                    receipt.Lines.LineNum, receipt.Lines.Quantity, receipt.Lines.ItemCode, receipt.Lines.WarehouseCode, receipt.Lines.BaseEntry, receipt.Lines.BaseLine);
            }
        }

        /// <summary>
        /// The fixed values mirror the rows inserted above: supplier S100, item A100, warehouse
        /// W01, and ItemPerMsr 1 to match NumPerMsr 1.
        /// </summary>
        private static MobileTransactionParameters Position(int orderEntry, int orderLine, decimal quantity)
        {
            return new MobileTransactionParameters
            {
                DocType = VVDocumentTypeEnum.itGoodsReceiptPO, BaseDocType = VVDocumentTypeEnum.ist_PurchaseOrder, BaseDocEntry = orderEntry,
                BaseDocLine = orderLine, CardCode = "S100", ItemCode = "A100", WarehouseCode = "W01", Quantity = quantity, ItemPerMsr = 1,
                EmployeeID = 1, DocDate = DateTime.Today
            };
        }
    }
}
