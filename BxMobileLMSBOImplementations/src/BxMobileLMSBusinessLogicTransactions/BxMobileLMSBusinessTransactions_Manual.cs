/*
 * Turns pick lists and stored mobile transactions into posted warehouse documents, runs named user
 * queries for additional expenses, and wraps printer, layout, business place and inventory
 * counting reads and writes in transactions. A pick-list post runs three separate transactions.
 * First, heads, lines and SerBatBins rows are loaded read-only and linked in memory. Next,
 * transaction head rows are generated in a committed read-write transaction. Finally, each head is
 * posted as one document inside a single DI transaction. Because generation commits first, a
 * posting failure rolls back only the DI batch and the generated rows stay stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxMobileLMSBOImplementations;
using BxMobileLMSDataSets;
using SAPbobsCOM;
using BxLibCore;
using BxDALInterfaces;
using BxDALforSBODIAPI;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;
using BxDALforADONET;

namespace BxMobileLMSBusinessLogicTransactions
{
    public partial class BxMobileLMSBusinessTransactions
    {
        #region Posting

        #region Pick List

        #region Over DI API

        /// <returns>Returns created document entries. It should be 1E1T1L it is list because of future purposes.</returns>
        private List<int> IssueForProductions_PostFromTransactionsForPickList(
            BxDALInterfaces.BxDBConnectionParams session,
            List<MobileTransactionHeadRow> transactionHeadRows,
            int empId,
            Dictionary<string, object> userFields,
            int branchId
            )
        {
            // Collects one document entry per posted head, in the order of transactionHeadRows; an
            // empty input list yields an empty result after committing an empty transaction.
            var docEntries = new List<int>();
            // All heads post inside one DI transaction, so either every document in the batch is
            // committed or, on the first exception, the whole batch is rolled back.
            using (var tx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // Each head is posted through the issue-for-production object the factory
                    // returns for this transaction; IssueForProduction_Post returns the new
                    // document's entry, so posting two heads gives a two-element list.
                    foreach (var transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetIssueForProductions(tx).
                            IssueForProduction_Post(transactionHeadRow, empId, userFields, branchId);
                        docEntries.Add(docEntry);
                    }
                    // Commit runs only once, after the loop, so no document from the batch is kept
                    // unless every head posted without throwing.
                    tx.Commit();
                }
                catch
                {
                    // Rollback undoes documents already posted earlier in the loop. The bare throw
                    // rethrows the original exception with its stack trace, so the caller sees the
                    // posting error itself rather than a wrapped one.
                    tx.Rollback();
                    throw;
                }
            }
            return docEntries;
        }

        /// <summary>
        /// Same batch pattern as the issue-for-production helper, but posts stock transfers: one
        /// transfer per head in one DI transaction, returning the entries in input order.
        /// </summary>
        private List<int> InventoryTransfers_PostFromTransactionsForPickList(
            BxDALInterfaces.BxDBConnectionParams session,
            List<MobileTransactionHeadRow> transactionHeadRows,
            int empId,
            Dictionary<string, object> userFields,
            int branchId
            )
        {
            var docEntries = new List<int>();
            using (var tx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // Reads the boolean configuration value under key BXCUVTD (default false) once
                    // per batch, inside the same transaction. It is handed to every
                    // StockTransfer_Post call, so all transfers in the batch follow the same
                    // setting.
                    bool isVoidTransferDraft = BxMobileLMSBOFactoryImpl.Me.GetGeneral(tx).GetConfigBoolValue("BXCUVTD", false, false);

                    foreach (var transactionHeadRow in transactionHeadRows)
                    {
                        // Employee, user fields, sequence service and branch are forwarded
                        // unchanged for each head; the literal false and null arguments are the
                        // same for every pick-list transfer.
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetInventoryTransfers(tx).
                            StockTransfer_Post(transactionHeadRow, empId, false, userFields, null, mySequenceService, branchId, isVoidTransferDraft);
                        docEntries.Add(docEntry);
                    }
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
            return docEntries;
        }
        #endregion Over DI API

        #region Over UserQueries

        /// <summary>
        /// Reduces the transaction heads to their distinct codes, keeping first-seen order, then
        /// delegates to the string-list overload for line-level additional expenses.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, object>>> UserQueries_GetDocumentLinesAdditionalExpensesForHeadCodes(
            BxDALInterfaces.BxDBConnectionParams session,
            List<MobileTransactionHeadRow> transactionHeadRows,
            int empID,
            string terminalID,
            List<string> groupedHeadCodes
            )
        {
            List<string> headCodes = new List<string>();
            foreach (var row in transactionHeadRows)
            {
                // Deduplication matters because the overload adds each code as a dictionary key
                // with Add, which throws on a repeated key; heads with codes A, B, A become [A,
                // B].
                if (!headCodes.Contains(row.Code))
                    headCodes.Add(row.Code);
            }

            return this.UserQueries_GetDocumentLinesAdditionalExpensesForHeadCodes(session, headCodes, empID, terminalID, groupedHeadCodes);
        }

        /// <summary>
        /// Runs the line-level additional-expenses user query once per head code inside one
        /// read-only transaction and returns the rows keyed by head code. Being virtual, a derived
        /// class can override this lookup.
        /// </summary>
        protected virtual Dictionary<string, List<Dictionary<string, object>>> UserQueries_GetDocumentLinesAdditionalExpensesForHeadCodes(
            BxDALInterfaces.BxDBConnectionParams session,
            List<string> headCodes,
            int empID,
            string terminalID,
            List<string> groupedHeadCodes
            )
        {
            var queryResult = new Dictionary<string, List<Dictionary<string, object>>>();// key: code
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    // A duplicate code in headCodes makes queryResult.Add throw ArgumentException,
                    // which rolls back and rethrows. Callers that pass their own list must
                    // therefore pass distinct codes.
                    foreach (var headCode in headCodes)
                    {
                        var rows = this.UserQueries_GetDocumentAdditionalExpenses(tx, empID, terminalID, headCode, groupedHeadCodes, isDocumentLevel: false);
                        // A null query result leaves that head out of the dictionary entirely, so
                        // callers must check ContainsKey or use TryGetValue rather than assume
                        // every code is present.
                        if (rows != null)
                            queryResult.Add(headCode, rows);
                    }
                    // One transaction spans all the per-code queries, so they run together rather
                    // than in a transaction each.
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Document-level counterpart of the line-level wrapper above. It uses the same
        /// distinct-code reduction in first-seen order, then calls the string-list overload that
        /// queries with isDocumentLevel true; Deliveries_PostForPickLists uses this one.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, object>>> UserQueries_GetDocumentAdditionalExpensesForHeadCodes(
            BxDALInterfaces.BxDBConnectionParams session,
            List<MobileTransactionHeadRow> transactionHeadRows,
            int empID,
            string terminalID,
            List<string> groupedHeadCodes
            )
        {
            List<string> headCodes = new List<string>();
            foreach (var row in transactionHeadRows)
            {
                if (!headCodes.Contains(row.Code))
                    headCodes.Add(row.Code);
            }

            return this.UserQueries_GetDocumentAdditionalExpensesForHeadCodes(session, headCodes, empID, terminalID, groupedHeadCodes);
        }

        /// <summary>
        /// Same loop, duplicate-key rule and null handling as the line-level overload, differing
        /// only in passing isDocumentLevel true, which selects the document query name in
        /// UserQueries_GetDocumentAdditionalExpenses.
        /// </summary>
        protected virtual Dictionary<string, List<Dictionary<string, object>>> UserQueries_GetDocumentAdditionalExpensesForHeadCodes(
            BxDALInterfaces.BxDBConnectionParams session,
            List<string> headCodes,
            int empID,
            string terminalID,
            List<string> groupedHeadCodes
            )
        {
            var queryResult = new Dictionary<string, List<Dictionary<string, object>>>();// key: code
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    foreach (var headCode in headCodes)
                    {
                        var rows = this.UserQueries_GetDocumentAdditionalExpenses(tx, empID, terminalID, headCode, groupedHeadCodes, isDocumentLevel: true);
                        if (rows != null)
                            queryResult.Add(headCode, rows);
                    }
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Builds the placeholder map for a named user query and executes it through
        /// UserQueryExecute in the caller's transaction; it opens, commits and rolls back nothing
        /// itself.
        /// </summary>
        public virtual List<Dictionary<string, object>> UserQueries_GetDocumentAdditionalExpenses(
            BxDALInterfaces.BxIDALTransaction tx,
            int empID,
            string terminalID,
            string headCode,
            List<string> groupedHeadCodes,
            bool isDocumentLevel
            )
        {
            // Each placeholder token maps to an SQL literal that BxCoreUtility.ToSQLString makes
            // from the matching argument, so the query text receives the employee, terminal and
            // head code as values.
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            replacements.Add("[%1]", BxCoreUtility.ToSQLString(empID));
            replacements.Add("[%2]", BxCoreUtility.ToSQLString(terminalID));
            replacements.Add("[%3]", BxCoreUtility.ToSQLString(headCode));
            // Grouped codes are joined with '#' before conversion, so [A, B, C] becomes the single
            // string "A#B#C". A null list maps [%4] to an empty string without passing through
            // ToSQLString.
            replacements.Add("[%4]", groupedHeadCodes == null ? "" : BxCoreUtility.ToSQLString(string.Join("#", groupedHeadCodes)));

            // isDocumentLevel picks the query name: true gives
            // bx_mobile_wh9_document_additionalexpenses and false gives
            // bx_mobile_wh9_documentlines_additionalexpenses. The category string and the null
            // argument are the same for both.
            return this.UserQueryExecute(
                tx, isDocumentLevel ? "bx_mobile_wh9_document_additionalexpenses" : "bx_mobile_wh9_documentlines_additionalexpenses", "BXMOBILEWH9", null, replacements);
        }
        #endregion Over UserQueries

        /// <summary>
        /// This method is for performance of execution
        /// </summary>
        private List<PickListsRow> PickLists_GetWithLinesAndSBBs(BxDALInterfaces.BxDBConnectionParams session,
            List<int> pickEntries, int branchId)
        {
            // Loads heads, lines and SerBatBins rows with one bulk query each for the whole
            // pickEntries list, then groups them in memory, so the number of queries does not grow
            // with the number of pick lists.
            List<BxMobileLMSDataSet.PickListsRow> pickListsWithLines = new List<BxMobileLMSDataSet.PickListsRow>();
            using (var tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    var pickLists = BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).QueryByAbsEntries(pickEntries);
                    // The lines must be loaded before the SerBatBins query, because that query
                    // receives the already loaded line rows as an argument.
                    var pickListLines = BxMobileLMSBOFactoryImpl.Me.GetPickListLines(tx).GetForDocEntries(pickEntries, branchId);
                    var pickListLinesSBBins = BxMobileLMSBOFactoryImpl.Me.GetPickListLineSerBatBins(tx).GetForPickLists(pickEntries, pickListLines,null, branchId);

                    foreach (BxMobileLMSDataSet.PickListsRow pickList in pickLists)
                    {
                        // Lines are matched to their head by AbsoluteEntrySBO; a head with no
                        // matching lines gets an empty list rather than null, because ToList
                        // always returns a list.
                        pickList.Lines = pickListLines.Where(l => l.AbsoluteEntrySBO == pickList.AbsoluteEntrySBO).ToList();
                        foreach (var line in pickList.Lines)
                        {
                            line.SerBatBins = pickListLinesSBBins.Where(sbb => sbb.AbsoluteEntrySBO == pickList.AbsoluteEntrySBO && sbb.LineNumberSBO == line.LineNumberSBO).ToList();
                        }
                        pickListsWithLines.Add(pickList);
                    }
                }
                catch
                {
                    // A failure anywhere during loading or linking rolls back and rethrows the
                    // original exception.
                    tx.Rollback();
                    throw;
                }
            }

            return pickListsWithLines;
        }

        /// <summary>
        /// Posts delivery notes for pick lists in three steps, each in its own transaction: load
        /// the pick lists, generate and commit transaction rows, then post. Additional expenses are
        /// read between generation and posting, using the generated head codes.
        /// </summary>
        public List<int> Deliveries_PostForPickLists(BxDALInterfaces.BxDBConnectionParams session,
            List<int> pickEntries, int empID, string terminalID,
            bool isReserveInvoice,
            Dictionary<string, object> userFields, int branchId)
        {
            var pickLists = PickLists_GetWithLinesAndSBBs(session, pickEntries, branchId);

            List<BxMobileLMSDataSet.MobileTransactionHeadRow> transactionHeadRows = new List<BxMobileLMSDataSet.MobileTransactionHeadRow>();

            using (var tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    // isReserveInvoice sets the base document type of the generated lines: true
                    // bases them on Invoices, false on Orders, and the target type is always
                    // DeliveryNotes. No destination warehouse or bin code is given and binNumberTo
                    // is 0.
                    transactionHeadRows = BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).GenerateTransactionsFromPickLists(this.mySequenceService, pickLists,
                        warehouseCodeTo: null, binCodeTo: null, binNumberTo: 0, transLineBaseDocType: isReserveInvoice ? BxMobileLMSDataSet.VVDocumentTypeEnum.Invoices : BxMobileLMSDataSet.VVDocumentTypeEnum.Orders, transLineDocType: BxMobileLMSDataSet.VVDocumentTypeEnum.DeliveryNotes, branchId: branchId);
                    // Only the commit sits inside the bottleneck detector scope named for this
                    // method, so the measured span covers committing the generated transactions,
                    // not generating them.
                    using (new BxLibCore.BXPerformanceBottleneckDetector("Deliveries_PostForPickLists__tx.Commit()"))
                    {
                        tx.Commit();
                    }
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }

            // Document-level expenses are fetched for the distinct generated head codes with no
            // grouped codes, so [%4] becomes an empty string; heads whose query returns null are
            // absent from the map.
            var additionalExpenses = UserQueries_GetDocumentAdditionalExpensesForHeadCodes(session, transactionHeadRows, empID, terminalID, null);
            // Posting is handed to the shared delivery helper with the same employee, terminal and
            // branch; the generated rows stay committed even if this posting throws.
            return this.Deliveries_PostFromTransactionsForPickListOrCashAndCarry(session, transactionHeadRows, empID, terminalID, isReserveInvoice, userFields, additionalExpenses, branchId);
        }

        /// <summary>
        /// Same three-step flow as deliveries, but the generated lines are based on production
        /// orders and posted as production issues through the private batch helper.
        /// </summary>
        public List<int> IssueForProductions_PostForPickLists(BxDALInterfaces.BxDBConnectionParams session,
            List<int> pickEntries, int empId, string terminalId,
            Dictionary<string, object> userFields, int branchId)
        {
            var pickLists = PickLists_GetWithLinesAndSBBs(session, pickEntries, branchId);

            List<BxMobileLMSDataSet.MobileTransactionHeadRow> transactionHeadRows;

            using (var tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    // No destination warehouse or bin is given. The rows committed here are then
                    // posted in a separate DI transaction, so a posting failure does not undo
                    // them.
                    transactionHeadRows = BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).GenerateTransactionsFromPickLists(this.mySequenceService, pickLists,
                        warehouseCodeTo: null, binCodeTo: null, binNumberTo: 0, transLineBaseDocType: VVDocumentTypeEnum.ProductionOrders, transLineDocType: VVDocumentTypeEnum.ProductionIssue, branchId: branchId);
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }

            return this.IssueForProductions_PostFromTransactionsForPickList(session, transactionHeadRows, empId, userFields, branchId);
        }

        /// <summary>
        /// Transfer variant: warehouseCode and binNumber are passed to generation with a null bin
        /// code. The lines are based on inventory transfer requests and posted as stock transfers
        /// through the private transfer helper.
        /// </summary>
        public List<int> InventoryTransfers_PostForPickLists(
            BxDALInterfaces.BxDBConnectionParams session,
            List<int> pickEntries,
            int empId,
            string terminalId,
            string warehouseCode,
            int binNumber,
            Dictionary<string, object> userFields, int branchId)
        {
            var pickLists = PickLists_GetWithLinesAndSBBs(session, pickEntries, branchId);

            List<BxMobileLMSDataSet.MobileTransactionHeadRow> transactionHeadRows = new List<BxMobileLMSDataSet.MobileTransactionHeadRow>();
            using (var tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    transactionHeadRows = BxMobileLMSBOFactoryImpl.Me.GetPickLists(tx).GenerateTransactionsFromPickLists(this.mySequenceService, pickLists,warehouseCode, null, binNumber
                        , transLineBaseDocType: VVDocumentTypeEnum.InventoryTransferRequest, transLineDocType: VVDocumentTypeEnum.StockTransfers, branchId: branchId);
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }

            return this.InventoryTransfers_PostFromTransactionsForPickList(session, transactionHeadRows, empId, userFields, branchId);
        }
        #endregion Pick List

        #region Sales Orders

        /// <summary>
        /// Posts stock transfers for transaction heads that are already stored and identified by
        /// code, instead of generating heads from pick lists. Returns one entry per head actually
        /// posted.
        /// </summary>
        public List<int> InventoryTransfers_PostForSalesOrders(BxDALInterfaces.BxDBConnectionParams session,
            List<string> headCodes,
            int empId,
            Dictionary<string, object> userFields,
            int branchId)
        {
            var docEntries = new List<int>();

            // The three true flags are passed to the head query as given; the resulting rows drive
            // both the status change and the posting loop.
            var transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            // Status K is set for every loaded head and its children through a call that takes the
            // session, not the DI transaction opened below, so this change is not made through
            // that transaction.
            this.SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.K);

            using (var tx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // The start time is taken inside the transaction, just before the
                    // configuration read and the posting loop.
                    DateTime postingStart = DateTime.Now;

                    // Same configuration key and default as the pick-list transfer helper, read
                    // once and shared by every transfer in this batch.
                    bool isVoidTransferDraft = BxMobileLMSBOFactoryImpl.Me.GetGeneral(tx).GetConfigBoolValue("BXCUVTD", false, false);

                    foreach (var transactionHeadRow in transactionHeadRows)
                    {
                        // Heads whose TransactionStatus is L or B are skipped and produce no
                        // entry, so the result can be shorter than the head list; three heads with
                        // one in status B yield two entries.
                        if (transactionHeadRow.TransactionStatus == VVTransactionStatusEnum.L || transactionHeadRow.TransactionStatus == VVTransactionStatusEnum.B)
                            continue;

                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetInventoryTransfers(tx).
                            StockTransfer_Post(transactionHeadRow, empId, false, userFields, null, this.mySequenceService, branchId, isVoidTransferDraft);
                        docEntries.Add(docEntry);
                    }

                    // DIUpdateTime stores the elapsed posting time as a TimeSpan string such as
                    // 00:00:01.2500000. It is set before Commit, so commit time is excluded, and
                    // it is not updated when posting throws.
                    DIUpdateTime = (DateTime.Now - postingStart).ToString();

                    // One commit covers every transfer posted in the loop; an exception before
                    // this point rolls all of them back.
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
            return docEntries;
        }

        #endregion Sales Orders

        #endregion Posting

        #region Printer and Layout Data Methods

        /// <summary>
        /// To get object row by its Code
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="code">code (string)</param>
        /// <returns>object row</returns>
        public virtual PrintersRow Printers_GetByCode(BxDALInterfaces.BxDBConnectionParams session, string code)
        {
            // The printer and layout readers share one pattern: open a read-only transaction,
            // fetch through the printer object from the factory, commit, then return the value
            // fetched before the commit.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    // The second argument false is passed to GetPrinterByCode as given.
                    PrintersRow retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).GetPrinterByCode(code, false);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="onlyActive">if true, return only active objects</param>
        /// <returns>List of objects</returns>
        public virtual PrintersDataTable Printers_QueryAll(BxDALInterfaces.BxDBConnectionParams session, bool onlyActive)
        {
            // onlyActive is forwarded unchanged, so filtering of inactive printers happens in
            // QueryAllPrinters.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrintersDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryAllPrinters(onlyActive);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Looks up one business place by its BPL id in a read-only transaction and returns
        /// whatever the lookup returns.
        /// </summary>
        public virtual BusinessPlacesRow BusinessPlaces_GetByBPLId(BxDALInterfaces.BxDBConnectionParams session, int bplId)
        {
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    var retval = BxMobileLMSBOFactoryImpl.Me.GetBusinessPlaces(tx).GetBusinessPlaceByBPLId(bplId);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the business places linked to the given employee, fetched in a read-only
        /// transaction.
        /// </summary>
        public virtual BusinessPlacesDataTable BusinessPlaces_QueryForEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int employeeID)
        {
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    var retval = BxMobileLMSBOFactoryImpl.Me.GetBusinessPlaces(tx).QueryBusinessPlacesForEmployeeID(employeeID);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Reports branch mode from the number of business places: any count above zero means true,
        /// so 0 gives false and 2 gives true. The transaction is committed before the comparison
        /// result is returned.
        /// </summary>
        public virtual bool BusinessPlaces_IsBranchMode(BxDALInterfaces.BxDBConnectionParams session)
        {
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    var count = BxMobileLMSBOFactoryImpl.Me.GetBusinessPlaces(tx).GetBusinessPlaceCount();
                    tx.Commit();
                    return count > 0;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// To get related printers for employee
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="employeeID">employee id (int)</param>
        /// <param name="onlyActive">if true, return only active objects</param>
        /// <returns>List of objects</returns>
        public virtual PrintersDataTable Printers_QueryPrintersForEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int employeeID, bool onlyActive)
        {
            // Returns the printers linked to the employee, with onlyActive forwarded to the query
            // unchanged.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrintersDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryPrintersForEmployeeID(employeeID, onlyActive);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To get employee configurations for printer
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="employeeID">employee id (int)</param>
        /// <returns>List of objects</returns>
        public virtual EmployeePrintersDataTable EmployeePrinters_QueryForEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int employeeID)
        {
            // Reads the employee's printer configuration rows through the same printer object that
            // serves the printer and layout queries.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    EmployeePrintersDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryEmployeePrintersForEmployeeID(employeeID);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To get object row by its Code
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="code">code (string)</param>
        /// <returns>object row</returns>
        public virtual PrintingLayoutSetRow PrintingLayoutSet_GetByCode(BxDALInterfaces.BxDBConnectionParams session, string code)
        {
            // Fetches one layout set by code through the printer object, following the read,
            // commit, return pattern.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrintingLayoutSetRow retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).GetLayoutSetByCode(code);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects
        /// </summary>
        /// <param name="session">session</param>
        /// <returns>List of objects</returns>
        public virtual PrintingLayoutSetDataTable PrintingLayoutSet_QueryAll(BxDALInterfaces.BxDBConnectionParams session)
        {
            // Returns every layout set; no filter argument is passed.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrintingLayoutSetDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryAllLayoutSets();
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects for printer
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="printerCode">printer code (string)</param>
        /// <returns>List of objects</returns>
        public virtual PrintingLayoutSetDataTable PrintingLayoutSet_QueryForPrinter(BxDALInterfaces.BxDBConnectionParams session, string printerCode)
        {
            // Returns the layout sets for one printer code.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrintingLayoutSetDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryLayoutSetsForPrinter(printerCode);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects for printer and layout set
        /// </summary>
        /// <param name="session">session</param>
        /// <returns>List of objects</returns>
        public virtual PrinterLayoutsDataTable PrinterLayouts_QueryAll(BxDALInterfaces.BxDBConnectionParams session)
        {
            // Returns every printer-layout row; no filter argument is passed.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrinterLayoutsDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryAllPrinterLayouts();
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects for printer and layout set
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="printerCode">printer code (string)</param>
        /// <returns>List of objects</returns>
        public virtual PrinterLayoutsDataTable PrinterLayouts_QueryForPrinter(BxDALInterfaces.BxDBConnectionParams session, string printerCode)
        {
            // Returns the printer-layout rows for one printer code.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrinterLayoutsDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryPrinterLayoutsForPrinter(printerCode);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To query all objects for printer and layout set
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="layoutSetCode">layout set code (string)</param>
        /// <returns>List of objects</returns>
        public virtual PrinterLayoutsDataTable PrinterLayouts_QueryForLayoutSet(BxDALInterfaces.BxDBConnectionParams session, string layoutSetCode)
        {
            // Returns the printer-layout rows for one layout set code.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    PrinterLayoutsDataTable retval = BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).QueryPrinterLayoutsForLayoutSet(layoutSetCode);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To update all printers
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="printers">List of printers</param>
        public virtual void Printers_UpdatePrinters(BxDALInterfaces.BxDBConnectionParams session, PrintersDataTable printers)
        {
            // The write methods mirror the readers but use a read-write transaction and pass the
            // sequence service from GetSequenceService into the update; a failure anywhere rolls
            // back every change made by that update.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).UpdatePrinters(printers, this.GetSequenceService());
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To update related printers for employee
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="employeeID">employee id (int)</param>
        /// <param name="empPrinters">List of objects</param>
        public virtual void EmployeePrinters_UpdatePrintersForEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int employeeID, EmployeePrintersDataTable empPrinters)
        {
            // Updates the printer links for one employee from empPrinters in a single read-write
            // transaction, so a failure leaves none of its changes committed.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).UpdatePrintersForEmployeeID(employeeID, empPrinters, this.GetSequenceService());
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To update all layout sets
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="layoutSets">List of layout sets</param>
        public virtual void PrintingLayoutSet_UpdateLayoutSets(BxDALInterfaces.BxDBConnectionParams session, PrintingLayoutSetDataTable layoutSets)
        {
            // Writes all layout sets from layoutSets in one read-write transaction, with the
            // sequence service passed in as for printers.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).UpdateLayoutSets(layoutSets, this.GetSequenceService());
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// To update printer layouts
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="printerCode">printer code (string)</param>
        /// <param name="layouts">List of layouts</param>
        public virtual void PrinterLayouts_UpdatePrinterLayouts(BxDALInterfaces.BxDBConnectionParams session, string printerCode, PrinterLayoutsDataTable layouts)
        {
            // Updates the layouts of one printer code in one read-write transaction, committing
            // only if UpdatePrinterLayouts finishes without throwing.
            using (BxDALInterfaces.BxIDALTransaction tx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetPrinters(tx).UpdatePrinterLayouts(printerCode, layouts, this.GetSequenceService());
                    tx.Commit();
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        #endregion Printer and Layout Data Methods
        #region Inventory Counting Document Data methods

        /// <summary>
        /// Returns open inventory counting documents filtered by document number, count date,
        /// counter, user and branch, paged by maxCount and pageNum. The tuple's integer item is
        /// passed through exactly as QueryOpen returns it.
        /// </summary>
        public virtual Tuple<InventoryCountingDataTable, int> InventoryCountingDocuments_QueryOpen(
            BxDBConnectionParams session,
            int docNumber,
            DateTime countDate,
            string inventoryCounter,
            int userId,
            int branchId,
            int maxCount, int pageNum)
        {

            using (BxIDALTransaction tx = this.StartReadOnlyTransaction(session))
            {
                try
                {

                    Tuple<InventoryCountingDataTable, int> retval = BxMobileLMSBOFactoryImpl.Me.GetInventoryCountingDocuments(tx)
                        .QueryOpen(docNumber, countDate, inventoryCounter, userId, branchId, maxCount, pageNum);
                    tx.Commit();
                    return retval;
                }
                catch
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        #endregion Inventory Counting Document Data methods
    }
}
