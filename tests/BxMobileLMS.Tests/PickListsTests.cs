/*
 * Exercises the pick-list posting calls of BxMobileLMSBusinessTransactions and the pick-list
 * allocation of the business-object factory against a TestDatabase. Each test seeds database
 * tables with SQL and also creates DI documents through a connected Company, reusing each DI key
 * as the DocEntry of the matching database rows so both sides refer to the same document. Connect,
 * Add, Base and PickList build these fixtures, Read reopens a posted document on a new connection,
 * and Lines flattens its rows into tuples for comparison. The posting tests check which pick-list
 * lines become document lines, how documents are grouped, and which batches, bins and user fields
 * they carry. The allocation tests check what SetBaseDocAllocations writes onto orders, transfer
 * requests, serial details and MobilePickingData rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxMobileLMSBOImplementations;
using BxMobileLMSBusinessLogicTransactions;
using SAPbobsCOM;
using Xunit;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMS.Tests
{
    /// <summary>
    /// Pick lists: documents posted from their picked lines, and picked batches and serials written back
    /// onto their base documents. Pick lists held only in the database take entries from 8001; documents
    /// in the DI stand-in take the keys it gives (their numbers are never looked up here).
    /// </summary>
    public class PickListsTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so this service holds no state from one
        /// test to the next.
        /// </summary>
        private readonly BxMobileLMSBusinessTransactions myService = new BxMobileLMSBusinessTransactions();

        /// <summary>
        /// Each call opens its own DI connection, so documents read later come through a different
        /// Company object than the one that added them.
        /// </summary>
        private static Company Connect(TestDatabase db)
        {
            var company = new Company { CompanyDB = db.Session.CompanyDB };
            company.Connect();
            return company;
        }

        /// <summary>
        /// Fails the test unless Add returns 0, the DI success code, then parses the key reported
        /// for the document just added; callers reuse that key as the DocEntry of database rows.
        /// </summary>
        private static int Add(Company company, DIBusinessObject document)
        {
            Assert.Equal(0, document.Add());
            return int.Parse(company.GetNewObjectKey());
        }

        /// <summary>A document of the company's database (header and lines table) with a line per item, in warehouse W1.</summary>
        private static void Base(TestDatabase db, string headTable, string lineTable, int docEntry, string cardCode, string shipTo, params string[] items)
        {
            // Table names go into the SQL text as given because they cannot be parameters; shipTo
            // may be null, as it is for the invoice in the first test.
            db.Execute("INSERT INTO [" + headTable + "] ([DocEntry], [CardCode], [ShipToCode]) VALUES (@p0, @p1, @p2)", docEntry, cardCode, shipTo);
            for (int i = 0; i < items.Length; i++)
                db.Execute("INSERT INTO [" + lineTable + "] ([DocEntry], [LineNum], [ItemCode], [WhsCode]) VALUES (@p0, @p1, @p2, 'W1')", docEntry, i, items[i]);
        }

        /// <summary>A pick list of the database, its lines numbered from 0.</summary>
        private static void PickList(TestDatabase db, int absEntry, params (int baseObject, int orderEntry, int orderLine, string status, double picked)[] lines)
        {
            // PickEntry is the position of each tuple, so the second value of a PKL2 row refers to
            // a line by its index in the call.
            db.Execute("INSERT INTO [OPKL] ([AbsEntry]) VALUES (@p0)", absEntry);
            for (int i = 0; i < lines.Length; i++)
                db.Execute("INSERT INTO [PKL1] ([AbsEntry], [PickEntry], [BaseObject], [OrderEntry], [OrderLine], [PickStatus], [PickQtty]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    absEntry, i, lines[i].baseObject, lines[i].orderEntry, lines[i].orderLine, lines[i].status, lines[i].picked);
        }

        private static T Read<T>(TestDatabase db, BoObjectTypes type, int key) where T : DIBusinessObject
        {
            // GetByKey must succeed, so a missing document fails here rather than at a later
            // assert.
            var document = (T)Connect(db).GetBusinessObject(type);
            Assert.True(document.GetByKey(key));
            return document;
        }

        private static IEnumerable<(string, double, int, int, int)> Lines(Documents document)
        {
            // Moves the DI line cursor while yielding, so after a full enumeration the current
            // line is the last one; enumeration is lazy and only happens when Assert.Equal
            // compares.
            for (int i = 0; i < document.Lines.Count; i++)
            {
                document.Lines.SetCurrentLine(i);
                yield return (document.Lines.ItemCode, document.Lines.Quantity, document.Lines.BaseType, document.Lines.BaseEntry, document.Lines.BaseLine);
            }
        }

        [Fact]
        public void DeliveriesArePostedForPickListsOnePerCustomerAndShipToWithoutReleasedLines()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OADM] ([Code], [QtyDec], [BackOrdr]) VALUES (1, 2, 'Y')");
                // I1 is not batch-managed; IB is, with batch BAT1 as AbsEntry 51 and bin 61 in W1,
                // which the PKL2 row below refers to.
                db.Execute("INSERT INTO [OITM] ([ItemCode], [ManBtchNum]) VALUES ('I1', 'N'), ('IB', 'Y')");
                db.Execute("INSERT INTO [OBTN] VALUES (51, 'IB', 'BAT1')");
                db.Execute("INSERT INTO [OBIN] VALUES (61, 'W1-A', 'W1')");
                Company company = Connect(db);
                // DI orders and an invoice are added first so that their generated keys can be
                // written into ORDR/RDR1 and OINV/INV1.
                int o1 = Add(company, (Documents)company.GetBusinessObject(BoObjectTypes.oOrders)), o2 = Add(company, (Documents)company.GetBusinessObject(BoObjectTypes.oOrders));
                int o3 = Add(company, (Documents)company.GetBusinessObject(BoObjectTypes.oOrders)), invoice = Add(company, (Documents)company.GetBusinessObject(BoObjectTypes.oInvoices));
                Base(db, "ORDR", "RDR1", o1, "C1", "S1", "I1", "IB");
                Base(db, "ORDR", "RDR1", o2, "C1", "S1", "I1");
                Base(db, "ORDR", "RDR1", o3, "C1", "S2", "I1");
                Base(db, "OINV", "INV1", invoice, "C2", null, "I1");
                PickList(db, 8001, (17, o1, 0, "Y", 4), (17, o1, 1, "Y", 3), (17, o2, 0, "P", 2), (17, o3, 0, "Y", 1), (17, o1, 0, "R", 5));
                db.Execute("INSERT INTO [PKL2] VALUES (8001, 1, 51, 61, 3)");
                PickList(db, 8002, (13, invoice, 0, "Y", 6));

                // The returned keys are the new deliveries in posting order; the second call
                // returns 3, so keys continue from the first call. Pick list 8002 has base object
                // 13, so its delivery is based on the invoice.
                Assert.Equal(new[] { 1, 2 }, myService.Deliveries_PostForPickLists(db.Session, new List<int> { 8001 }, 7, "T1", false, null, 0));
                Assert.Equal(new[] { 3 }, myService.Deliveries_PostForPickLists(db.Session, new List<int> { 8002 }, 7, "T1", true, null, 0));

                var delivery = Read<Documents>(db, BoObjectTypes.oDeliveryNotes, 1);
                Assert.Equal("C1", delivery.CardCode);
                Assert.Equal(new[] { ("I1", 4.0, 17, o1, 0), ("IB", 3.0, 17, o1, 1), ("I1", 2.0, 17, o2, 0) }, Lines(delivery));
                delivery.Lines.SetCurrentLine(1);
                // SerialAndBatchNumbersBaseLine 0 ties the bin allocation to the first batch row
                // of that line.
                Assert.Equal(("BAT1", 3.0, 61, 0), (delivery.Lines.BatchNumbers.BatchNumber, delivery.Lines.BatchNumbers.Quantity,
                    delivery.Lines.BinAllocations.BinAbsEntry, delivery.Lines.BinAllocations.SerialAndBatchNumbersBaseLine));
                Assert.Equal(new[] { ("I1", 1.0, 17, o3, 0) }, Lines(Read<Documents>(db, BoObjectTypes.oDeliveryNotes, 2)));
                delivery = Read<Documents>(db, BoObjectTypes.oDeliveryNotes, 3);
                Assert.Equal(("C2", "I1", 6.0, 13, invoice), (delivery.CardCode, delivery.Lines.ItemCode, delivery.Lines.Quantity, delivery.Lines.BaseType, delivery.Lines.BaseEntry));
            }
        }

        [Fact]
        public void IssuesForProductionArePostedForPickListsWithTheMobileSerialBatchesAddingUpToThePick()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OADM] ([Code], [QtyDec], [BackOrdr]) VALUES (1, 2, 'Y')");
                db.Execute("INSERT INTO [OITM] ([ItemCode], [ManBtchNum]) VALUES ('C1', 'N'), ('CB', 'Y')");
                Company company = Connect(db);
                var productionOrder = (ProductionOrders)company.GetBusinessObject(BoObjectTypes.oProductionOrders);
                // Lines.Add gives the DI production order a second line before it is added.
                productionOrder.Lines.Add();
                int order = Add(company, productionOrder);
                // OWOR/WOR1 rows reuse the DI key so pick-list lines with base object 202 resolve
                // to this order.
                db.Execute("INSERT INTO [OWOR] ([DocEntry]) VALUES (@p0)", order);
                db.Execute("INSERT INTO [WOR1] ([DocEntry], [LineNum], [ItemCode], [wareHouse]) VALUES (@p0, 0, 'C1', 'W1'), (@p0, 1, 'CB', 'W1')", order);
                PickList(db, 8003, (202, order, 0, "Y", 2), (202, order, 1, "Y", 2));
                PickList(db, 8004, (202, order, 1, "Y", 2));
                // MobileSerialBatch holds warehouse*batch*quantity triples. The asserts show 1,5
                // read as 1.5, so BX 1.5 + BY 0.5 = 2 matches the picked 2.
                db.Execute("UPDATE [PKL1] SET [MobileSerialBatch] = 'W1*BX*1,5*W1*BY*0.5' WHERE [AbsEntry] = 8003 AND [PickEntry] = 1");
                // Pick list 8004 carries only 1.5 against a picked 2, so posting it is rejected
                // below.
                db.Execute("UPDATE [PKL1] SET [MobileSerialBatch] = 'W1*BX*1.5' WHERE [AbsEntry] = 8004");

                Assert.Equal(new[] { 1 }, myService.IssueForProductions_PostForPickLists(db.Session, new List<int> { 8003 }, 7, "T1", null, 0));

                var issue = Read<Documents>(db, BoObjectTypes.oInventoryGenExit, 1);
                Assert.Equal(new[] { ("C1", 2.0, 202, order, 0), ("CB", 2.0, 202, order, 1) }, Lines(issue));
                // Lines left the cursor on the last line, CB, so these are the batch item's
                // batches.
                BatchNumbers batches = issue.Lines.BatchNumbers;
                Assert.Equal(("BX", 1.5), (batches.BatchNumber, batches.Quantity));
                batches.SetCurrentLine(1);
                Assert.Equal(("BY", 0.5), (batches.BatchNumber, batches.Quantity));
                // The mismatch raises a plain Exception with this exact text.
                Assert.Equal("Picked quantity is not equal to MobileSerialBatch quantity, please check pick list",
                    Assert.Throws<Exception>(() => myService.IssueForProductions_PostForPickLists(db.Session, new List<int> { 8004 }, 7, "T1", null, 0)).Message);
            }
        }

        [Fact]
        public void InventoryTransfersArePostedForPickListsToTheGivenWarehouseAndBin()
        {
            using (var db = new TestDatabase())
            {
                db.Execute("INSERT INTO [OITM] ([ItemCode], [ManBtchNum]) VALUES ('IB', 'Y')");
                db.Execute("INSERT INTO [OBTN] VALUES (51, 'IB', 'BAT1')");
                db.Execute("INSERT INTO [OBIN] VALUES (61, 'W1-A', 'W1')");
                Company company = Connect(db);
                int request = Add(company, (StockTransfer)company.GetBusinessObject(BoObjectTypes.oInventoryTransferRequest));
                db.Execute("INSERT INTO [OWTQ] ([DocEntry]) VALUES (@p0)", request);
                // The request moves IS-batch stock from W1 to W9; the transfer posted below keeps
                // W1 as its source but uses the W2 passed to the call as its destination.
                db.Execute("INSERT INTO [WTQ1] ([DocEntry], [LineNum], [ItemCode], [WhsCode], [FromWhsCod]) VALUES (@p0, 0, 'IB', 'W9', 'W1')", request);
                PickList(db, 8005, (1250000001, request, 0, "Y", 3));
                db.Execute("INSERT INTO [PKL2] VALUES (8005, 0, 51, 61, 3)");

                // W2 and bin 77 are the destination. The dictionary supplies header user-field
                // values, which U_Note shows are copied onto the transfer.
                Assert.Equal(new[] { 1 }, myService.InventoryTransfers_PostForPickLists(db.Session, new List<int> { 8005 }, 7, "T1", "W2", 77,
                    new Dictionary<string, object> { { "U_Note", "n" } }, 0));

                StockTransfer transfer = Read<StockTransfer>(db, BoObjectTypes.oStockTransfer, 1);
                Assert.Equal("n", transfer.UserFields.Fields.Item("U_Note").Value);
                StockTransfer_Lines line = transfer.Lines;
                Assert.Equal(("IB", 3.0, "W1", "W2", InvBaseDocTypeEnum.InventoryTransferRequest, request, 0, "BAT1"),
                    (line.ItemCode, line.Quantity, line.FromWarehouseCode, line.WarehouseCode, line.BaseType, line.BaseEntry, line.BaseLine, line.BatchNumbers.BatchNumber));
                // The first bin allocation is the picked bin 61 from PKL2, used as the from-bin;
                // the second puts the full 3 into bin 77.
                Assert.Equal((61, BinActionTypeEnum.batFromWarehouse), (line.BinAllocations.BinAbsEntry, line.BinAllocations.BinActionType));
                line.BinAllocations.SetCurrentLine(1);
                Assert.Equal((77, BinActionTypeEnum.batToWarehouse, 3.0), (line.BinAllocations.BinAbsEntry, line.BinAllocations.BinActionType, line.BinAllocations.Quantity));
            }
        }

        /// <summary>
        /// A sales order (DI and database) with a line of batch item IB (BAT1, 5) and one of serial item IS, its
        /// pick list (DI and database) picking both, and the mobile picking rows M1 (BAT1 picked as BAT2) and
        /// M2 (serial SN-A).
        /// </summary>
        private static int SetUpPicking(TestDatabase db)
        {
            db.Execute("INSERT INTO [OITM] ([ItemCode], [ManBtchNum], [ManSerNum]) VALUES ('IB', 'Y', 'N'), ('IS', 'N', 'Y')");
            Company company = Connect(db);
            var order = (Documents)company.GetBusinessObject(BoObjectTypes.oOrders);
            order.Lines.ItemCode = "IB";
            // The order line reserves BAT1 for 5, which the allocation later shifts to the batch
            // actually picked.
            order.Lines.BatchNumbers.BatchNumber = "BAT1";
            order.Lines.BatchNumbers.Quantity = 5;
            order.Lines.Add();
            order.Lines.ItemCode = "IS";
            int orderEntry = Add(company, order);
            var pickList = (PickLists)company.GetBusinessObject(BoObjectTypes.oPickLists);
            pickList.Lines.OrderEntry = orderEntry;
            pickList.Lines.PickedQuantity = 5;
            pickList.Lines.BatchNumbers.BatchNumber = "BAT1";
            pickList.Lines.BatchNumbers.Quantity = 5;
            pickList.Lines.Add();
            pickList.Lines.OrderEntry = orderEntry;
            // OrderRowID 1 points the second pick line at the IS order line; the first line uses
            // the default row 0.
            pickList.Lines.OrderRowID = 1;
            pickList.Lines.PickedQuantity = 1;
            int pickListEntry = Add(company, pickList);

            // Database copies of the order and the pick list reuse the DI keys, so picking rows
            // can name either by DocEntry.
            Base(db, "ORDR", "RDR1", orderEntry, "C1", null, "IB", "IS");
            PickList(db, pickListEntry, (17, orderEntry, 0, "Y", 5), (17, orderEntry, 1, "Y", 1));
            // M1 received BAT1 but picked BAT2; M2 picked serial SN-A for the IS line.
            db.Execute("INSERT INTO [MobilePickingData] ([Code], [PickListAbsEntry], [PickListLineNumber], [SalesOrderDocEntry], [SalesOrderLineNumber], [ItemCode], " +
                "[RecBatchNumber], [BatchNumber], [SerialNumber], [PickedQuantity]) VALUES ('M1', @p0, 0, @p1, 0, 'IB', 'BAT1', 'BAT2', NULL, 5), ('M2', @p0, 1, @p1, 1, 'IS', NULL, NULL, 'SN-A', 1)",
                pickListEntry, orderEntry);
            return orderEntry;
        }

        private static MobilePickingDataDataTable PickingRows(BxIDALTransaction tx)
        {
            // Ordered by Code, so the rows are returned and handled as M0, M1, M2.
            return tx.QueryDataTable<MobilePickingDataDataTable>("SELECT * FROM [MobilePickingData] ORDER BY [Code]");
        }

        [Fact]
        public void PickedBatchesAndSerialsAreWrittenOntoTheBaseDocuments()
        {
            using (var db = new TestDatabase())
            {
                int order = SetUpPicking(db);
                Company company = Connect(db);
                var transferRequest = (StockTransfer)company.GetBusinessObject(BoObjectTypes.oInventoryTransferRequest);
                transferRequest.Lines.ItemCode = "IS";
                int request = Add(company, transferRequest);
                db.Execute("INSERT INTO [OWTQ] ([DocEntry]) VALUES (@p0)", request);
                // M0 below stores this request key in SalesOrderDocEntry, so its serial SN-B is
                // written onto the request line, not an order.
                db.Execute("INSERT INTO [WTQ1] ([DocEntry], [LineNum], [ItemCode], [FromWhsCod]) VALUES (@p0, 0, 'IS', 'W1')", request);
                PickList(db, 8006, (1250000001, request, 0, "Y", 1));
                db.Execute("INSERT INTO [MobilePickingData] ([Code], [PickListAbsEntry], [PickListLineNumber], [SalesOrderDocEntry], [SalesOrderLineNumber], [ItemCode], " +
                    "[SerialNumber], [PickedQuantity]) VALUES ('M0', 8006, 0, @p0, 0, 'IS', 'SN-B', 1)", request);
                // Two IS serials in W1 with quantity 1 each: 31 has SysNumber 5 and an empty
                // MnfSerial, and 32 has SysNumber 6 and a null MnfSerial.
                db.Execute("INSERT INTO [OSRN] ([AbsEntry], [ItemCode], [SysNumber], [DistNumber], [MnfSerial]) VALUES (31, 'IS', 5, 'D1', ''), (32, 'IS', 6, 'D2', NULL)");
                db.Execute("INSERT INTO [OSRQ] ([MdAbsEntry], [ItemCode], [SysNumber], [WhsCode], [Quantity], [CommitQty]) VALUES (31, 'IS', 5, 'W1', 1, 1), (32, 'IS', 6, 'W1', 1, 1)");

                // Allocation runs and commits in one transaction, so the new connections opened
                // below see its results.
                using (var tx = new BxSBODITransaction(db.Session, false))
                {
                    BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).SetBaseDocAllocations(PickingRows(tx), "W1", 0);
                    tx.Commit();
                }

                Document_Lines line = Read<Documents>(db, BoObjectTypes.oOrders, order).Lines;
                // BAT1 drops to 0 and BAT2 takes the 5 picked, following M1's swap from
                // RecBatchNumber to BatchNumber.
                Assert.Equal(("BAT1", 0.0), (line.BatchNumbers.BatchNumber, line.BatchNumbers.Quantity));
                line.BatchNumbers.SetCurrentLine(1);
                Assert.Equal(("BAT2", 5.0), (line.BatchNumbers.BatchNumber, line.BatchNumbers.Quantity));
                line.SetCurrentLine(1);
                // M0 is handled before M2. The asserts show that M0 took serial 31 (SysNumber 5)
                // and M2 took 32 (SysNumber 6), and that each picked serial text was written as
                // InternalSerialNumber.
                Assert.Equal((1, 6, "SN-A"), (line.SerialNumbers.Count, line.SerialNumbers.SystemSerialNumber, line.SerialNumbers.InternalSerialNumber));
                SerialNumbers requestSerials = Read<StockTransfer>(db, BoObjectTypes.oInventoryTransferRequest, request).Lines.SerialNumbers;
                Assert.Equal((5, "SN-B"), (requestSerials.SystemSerialNumber, requestSerials.InternalSerialNumber));
                var details = (SerialNumberDetailsService)company.GetCompanyService().GetBusinessService(ServiceTypes.SerialNumberDetailsService);
                // The picked serial text is also stored in the serial details: 31 gets SN-B and 32
                // gets SN-A.
                Assert.Equal(new[] { "SN-B", "SN-A" }, new[] { 31, 32 }.Select(e => details.Get(new SerialNumberDetailParams { DocEntry = e }).SerialNumber));
                // Every row ends synchronized and not failed, including M1, which carried a batch
                // and no serial.
                using (var tx = new BxSBODITransaction(db.Session, true))
                    Assert.Equal(new[] { ("M0", true, false), ("M1", true, false), ("M2", true, false) }, PickingRows(tx).Select(r => (r.Code, r.IsSynchronized, r.IsFailed)));
            }
        }

        [Fact]
        public void ASerialWithoutStockFailsItsPickingRow()
        {
            using (var db = new TestDatabase())
            {
                SetUpPicking(db);
                // No OSRN or OSRQ rows exist here, so M2's serial cannot be allocated.
                using (var tx = new BxSBODITransaction(db.Session, false))
                {
                    Assert.Equal("Not enough serial quantity for item IS",
                        Assert.Throws<Exception>(() => BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).SetBaseDocAllocations(PickingRows(tx), "W1", 0)).Message);
                    // These rows are read through the same uncommitted transaction. M1 stays
                    // unfailed with no message, and M2 is marked failed with the thrown text,
                    // while the exception still reaches the caller.
                    Assert.Equal(new[] { ("M1", false, null), ("M2", true, "Not enough serial quantity for item IS") }, PickingRows(tx).Select(r => (r.Code, r.IsFailed, r.ErrorMessage)));
                }
            }
        }
    }
}
