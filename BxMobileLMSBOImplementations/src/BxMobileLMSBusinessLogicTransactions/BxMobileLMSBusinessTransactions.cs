/*
 * Posts mobile warehouse transactions (head rows with their lines) as SAP Business One documents
 * through a DI API transaction: goods receipts, production issues and receipts, component returns,
 * sales returns, credit notes, deliveries and sales orders. Most public *_PostForHeadCodes methods
 * follow one order. They load the open heads with lines and entries in a read-only transaction,
 * then set heads and children to Pending in a separate, committed read-write transaction. They
 * then pass the rows to a private *_PostFromTransactions method, which posts one document per head
 * inside a single DI transaction and returns the new DocEntries in head order. Heads whose
 * creation type is WebBased are flagged as consignment, and additional expenses from user queries
 * are attached per head code or, for goods receipts, per vendor group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxDALInterfaces;

using BxMobileLMSDataSets;
using BxMobileLMSBOImplementations;

using MobileTransactionHeadRow = BxMobileLMSDataSets.BxMobileLMSDataSet.MobileTransactionHeadRow;
using MobileTransactionLineRow = BxMobileLMSDataSets.BxMobileLMSDataSet.MobileTransactionLineRow;
using VVDocumentTypeEnum = BxMobileLMSDataSets.BxMobileLMSDataSet.VVDocumentTypeEnum;
using VVTransactionStatusEnum = BxMobileLMSDataSets.BxMobileLMSDataSet.VVTransactionStatusEnum;

namespace BxMobileLMSBusinessLogicTransactions
{
    public partial class BxMobileLMSBusinessTransactions
    {
        #region GoodsReceiptPOs
        /// <summary>
        /// Posts goods receipts with one document per group of heads, not per head, so the returned
        /// list has one DocEntry per group. freeGRPO chooses between a receipt without base
        /// documents and one based on purchase orders or AP reserve invoices; only the second path
        /// receives additional expenses, uses udfCopy and may close base purchase orders.
        /// </summary>
        public virtual List<int> GoodsReceiptPOs_Post(BxDBConnectionParams session, List<string> headCodes, int empID, string terminalID, bool freeGRPO, Dictionary<string, object> userFields, int branchId, bool udfCopy )
        {
            // Maps each head code to its creation type as an int. It is compared with
            // CreationType.WebBased both when choosing expense codes and when flagging a group as
            // consignment, and a null map means no head is treated as WebBased.
            Dictionary<string, int> headCodesCreationTypes = UserQueries_GetDocumentCreationTypesForHeadCodes(session, headCodes, empID, terminalID);
            #region Group transactions by supplier CardCode (vendors)
            List<int> retVal = new List<int>();

            // Each value is a list of head rows sharing one key, and each list becomes one
            // document. These list instances are also used as the keys of the two expense
            // dictionaries below, so the same instances must be passed in both loops.
            Dictionary<string, List<MobileTransactionHeadRow>> headRows = GetTransactionHeadRowsGroupedByCardCodeAndSetToPending(session, headCodes);

            // Keyed by the group's List instance. List<T> does not override Equals, so lookups
            // match by reference, and only the exact list taken from headRows.Values finds its
            // entry.
            Dictionary<List<MobileTransactionHeadRow>, Dictionary<string, List<Dictionary<string, object>>>> additionalExpenses
                = new Dictionary<List<MobileTransactionHeadRow>, Dictionary<string, List<Dictionary<string, object>>>>();
            Dictionary<List<MobileTransactionHeadRow>, Dictionary<string, List<Dictionary<string, object>>>> documentLinesAdditionalExpenses
                = new Dictionary<List<MobileTransactionHeadRow>, Dictionary<string, List<Dictionary<string, object>>>>();

            foreach (List<MobileTransactionHeadRow> transactionHeadRows in headRows.Values)
            {
                // WebBased heads are left out of the expense queries, so a group made only of
                // WebBased heads queries with an empty code list.
                List<string> groupHeadCodes = new List<string>();
                foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                {
                    if (headCodesCreationTypes != null && headCodesCreationTypes.ContainsKey(transactionHeadRow.Code) && headCodesCreationTypes[transactionHeadRow.Code] == (int)CreationType.WebBased)
                    {
                        continue;
                    }
                    groupHeadCodes.Add(transactionHeadRow.Code);
                }

                // The same groupHeadCodes list is passed twice, once as the codes to query and
                // once as the last argument.
                additionalExpenses.Add(transactionHeadRows, this.UserQueries_GetDocumentAdditionalExpensesForHeadCodes(session, groupHeadCodes, empID, terminalID, groupHeadCodes));
                documentLinesAdditionalExpenses.Add(transactionHeadRows, this.UserQueries_GetDocumentLinesAdditionalExpensesForHeadCodes(session, groupHeadCodes, empID, terminalID, groupHeadCodes));
            }

            #endregion

            #region Create transaction, process, commit
            // A single DI transaction covers every group, so one failing group discards the
            // documents of all groups posted before it.
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    foreach (List<MobileTransactionHeadRow> transactionHeadRows in headRows.Values)
                    {
                        // A group counts as consignment as soon as any one of its heads is
                        // WebBased, and the whole group is then posted with that flag. For
                        // example, a group of heads A (WebBased) and B (not) gives true for the
                        // document that holds both.
                        bool isConsignmentHead = false;
                        foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                        {
                            if (headCodesCreationTypes != null && headCodesCreationTypes.ContainsKey(transactionHeadRow.Code)
                                && headCodesCreationTypes[transactionHeadRow.Code] == (int)CreationType.WebBased)
                            {
                                isConsignmentHead = true;
                                break;
                            }
                        }

                        int docEntry;

                        // The free path posts without expenses and without udfCopy. The other path
                        // looks up the group's expenses by list reference and passes null when the
                        // group has no entry.
                        if (freeGRPO)
                            docEntry = BxMobileLMSBOFactoryImpl.Me.GetGoodsReceiptPOs(sboTx).FreeGoodsReceiptPO_Post(transactionHeadRows, empID, isConsignmentHead, userFields, branchId);
                        else
                            docEntry = BxMobileLMSBOFactoryImpl.Me.GetGoodsReceiptPOs(sboTx).GoodsReceipt_PostForPurchaseOrderOrAPReserveInvoice(transactionHeadRows, empID, isConsignmentHead, userFields,
                                additionalExpenses.ContainsKey(transactionHeadRows) ? additionalExpenses[transactionHeadRows] : null,
                                documentLinesAdditionalExpenses.ContainsKey(transactionHeadRows) ? documentLinesAdditionalExpenses[transactionHeadRows] : null,
                                branchId, udfCopy);
                        // Base purchase orders are closed inside the same DI transaction, after
                        // the receipt is posted, so a failed close throws and is handled by the
                        // catch below like a failed posting.
                        if(!freeGRPO)
                        GoodsReceiptPOs_CloseBaseDocsIfNeeded(userFields, sboTx, transactionHeadRows);

                        retVal.Add(docEntry);
                    }

                    // The detector is given the label and 0 and is disposed right after Commit, so
                    // it wraps only the commit call.
                    using (new BXPerformanceBottleneckDetector("GoodsReceiptPOs_Post__sboTx.Commit()", 0))
                    {
                        sboTx.Commit(); 
                    }
                }
                catch(Exception ex)
                {
                    // The exception is rethrown only when MakeUserFriendlierSAPMessage returns
                    // true. When it returns false, control leaves the catch, the finally still
                    // runs, and the method returns the DocEntries gathered before the failure.
                    if (MakeUserFriendlierSAPMessage(ex, sboTx, branchId))
                    {
                        throw;
                    }
                }
                finally
                {
                    sboTx.Rollback();
                }
            }
            #endregion

            // Holds one DocEntry per vendor group, in the order the groups came from
            // headRows.Values.
            return retVal;
        }

        /// <summary>
        /// Closes the distinct purchase orders that the given heads' lines are based on, only when
        /// the user field XBO_CloseBaseDoc has the string value "Y". Lines based on any other
        /// document type are ignored.
        /// </summary>
        private static void GoodsReceiptPOs_CloseBaseDocsIfNeeded(Dictionary<string, object> userFields, BxISBODITransaction sboTx, List<MobileTransactionHeadRow> headRows)
        {
            // Both a null dictionary and a missing key count as not requested. The value is
            // compared through ToString, so any object whose text is exactly "Y" enables closing.
            bool closeBaseDocs = userFields!=null && userFields.ContainsKey("XBO_CloseBaseDoc") && userFields["XBO_CloseBaseDoc"].ToString()=="Y";
            if (!closeBaseDocs)
                return;


            // Gathers base DocEntries without duplicates, so each order is closed once even when
            // many lines point to it. For example, lines based on PO 10, PO 10, PO 12 and a non-PO
            // document give [10, 12].
            List<int> baseDocsToClose = new List<int>();
            foreach (MobileTransactionHeadRow headRow in headRows)
            {
                foreach (MobileTransactionLineRow lineRow in headRow.Lines)
                {
                    if (lineRow.BaseDocType != VVDocumentTypeEnum.PurchaseOrder 
                        || baseDocsToClose.Contains(lineRow.BaseDocEntry))
                        continue;

                    baseDocsToClose.Add(lineRow.BaseDocEntry);
                }
            }

            foreach (int baseDocToClose in baseDocsToClose)
            {
                // A new purchase-order Documents object is wrapped for each order and released at
                // the end of the using block, before the next order is loaded.
                using (BxDALforSBODIAPI.COMObjRef<SAPbobsCOM.Documents> poDoc = new BxDALforSBODIAPI.COMObjRef<SAPbobsCOM.Documents>(sboTx, SAPbobsCOM.BoObjectTypes.oPurchaseOrders))
                {
                    poDoc.Obj.GetByKey(baseDocToClose);
                    int rc = poDoc.Obj.Close();
                    // A non-zero return code means the close failed. The company's last error text
                    // is read from the concrete BxSBODITransaction, so sboTx must be that type at
                    // this point, or the cast throws.
                    if (rc != 0)
                    {
                        string sboErrorMessage = ((BxDALforSBODIAPI.BxSBODITransaction)sboTx).Company.GetLastErrorDescription();
                        // The ***SBO*** prefix marks the message as coming from the DI API, and
                        // throwing here aborts the caller's whole transaction.
                        throw new Exception("***SBO***" + sboErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Reads in a read-only transaction whether the head is a free goods receipt. The result is
        /// returned only after a successful commit, and any failure rolls back and rethrows.
        /// </summary>
        public bool GoodsReceiptPOs_IsFreeGRPO(BxDBConnectionParams session, string headCode)
        {
            using (BxIDALTransaction dalTx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    bool retVal = BxMobileLMSBOFactoryImpl.Me.GetGoodsReceiptPOs(dalTx).IsFreeGRPO(headCode);
                    dalTx.Commit();
                    return retVal;
                }
                catch
                {
                    dalTx.Rollback();
                    throw;
                }
            }
        }
        #endregion

        #region IssueForProduction
        /// <summary>
        /// Passing true for onlyOpen, loadLines and loadEntries means only open heads are posted,
        /// so head codes that are not open drop out before the status change and the posting.
        /// </summary>
        public virtual List<int> IssueForProduction_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            // The Pending status is committed in its own read-write transaction before the DI
            // transaction begins, so a later posting failure does not undo it here.
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            return IssueForProduction_PostFromTransactions(session, transactionHeadRows, empId, userFields, branchId);
        }

        /// <summary>
        /// Posts one production issue per head inside a single DI transaction. Any failure rolls
        /// back every issue already posted in it and rethrows, and on success the DocEntries come
        /// back in head order.
        /// </summary>
        private List<int> IssueForProduction_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetIssueForProductions(sboTx).IssueForProduction_Post(transactionHeadRow, empId, userFields, branchId);
                        retVal.Add(docEntry); 
                    }

                    sboTx.Commit();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }
        #endregion

        #region ReturnComponentsfromProduction
        /// <summary>
        /// Loads the open heads with lines and entries, sets them to Pending in a committed
        /// transaction, then posts one component return per head.
        /// </summary>
        public virtual List<int> ReturnComponents_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empID, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            return this.ReturnComponents_PostFromTransactions(session, transactionHeadRows, empID, userFields, branchId);
        }

        /// <summary>
        /// Works like the production-issue poster: one DI transaction for all heads,
        /// all-or-nothing, with DocEntries returned in the order of transactionHeadRows.
        /// </summary>
        private List<int> ReturnComponents_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empID, Dictionary<string, object> userFields, int branchId)
        {
            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetReturnComponents(sboTx).ReturnComponents_Post(transactionHeadRow, empID, userFields, branchId);
                        retVal.Add(docEntry);
                    }

                    sboTx.Commit();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }
        #endregion

        #region ReceiptFromProductions
        /// <summary>
        /// Loads the open heads, marks them Pending, and posts a production receipt for each head.
        /// </summary>
        public virtual List<int> ReceiptFromProductions_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            return ReceiptFromProductions_PostFromTransactions(session, transactionHeadRows, empId, userFields, branchId);
        }

        /// <summary>
        /// Unlike the issue and return posters, this one only rethrows when
        /// MakeUserFriendlierSAPMessage returns true. Otherwise the exception is dropped and the
        /// DocEntries collected before the failure are returned, while the finally block calls
        /// Rollback.
        /// </summary>
        private List<int> ReceiptFromProductions_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetReceiptFromProductions(sboTx).ReceiptFromProductions_Post(transactionHeadRow, empId, userFields, branchId);
                        retVal.Add(docEntry);
                    }

                    sboTx.Commit();
                }
                catch(Exception ex)
                {
                    if (MakeUserFriendlierSAPMessage(ex, sboTx, branchId))
                    {
                        throw;
                    }
                }
                finally
                {
                    sboTx.Rollback();
                }
            }
            #endregion
            return retVal;
        }
        #endregion

        #region ARReturns
        /// <summary>
        /// Posts sales returns for the given heads after loading the open heads with their lines
        /// and entries and marking them Pending.
        /// </summary>
        public virtual List<int> SalesReturns_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            return this.SalesReturns_PostFromTransactions(session, transactionHeadRows, empId, userFields, branchId);
        }

        /// <summary>
        /// Posts one sales return per head in one DI transaction. Any failure rolls back all of
        /// them and rethrows.
        /// </summary>
        private List<int> SalesReturns_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empId, Dictionary<string, object> userFields, int branchId)
        {
            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // The BXCUVTD config flag is read once per DI transaction and passed unchanged
                    // to every head's posting, so all returns in one call share the same setting.
                    bool udfDisableForDocTypeARAndSTS = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXCUVTD",false,false);
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetSalesReturns(sboTx).SalesReturn_Post(transactionHeadRow, empId, userFields, branchId, udfDisableForDocTypeARAndSTS);
                        retVal.Add(docEntry);
                    }

                    sboTx.Commit();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }
        #endregion

        #region ARCreditNote
        /// <summary>
        /// Posts credit notes for the given heads. Unlike the other posters, this one takes no user
        /// fields.
        /// </summary>
        public virtual List<int> CreditNotes_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empID, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            return this.CreditNotes_PostFromTransactions(session, transactionHeadRows, empID, branchId);
        }

        private List<int> CreditNotes_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empID, int branchId)
        {
            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // Reads the same BXCUVTD flag as the sales returns, once per call, and passes
                    // it to each credit note.
                    bool udfDisableForDocTypeARAndSTS = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXCUVTD",false,false);
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetCreditNotes(sboTx).CreditNote_Post(transactionHeadRow, empID, branchId, udfDisableForDocTypeARAndSTS);
                        retVal.Add(docEntry);
                    }

                    sboTx.Commit();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }
        #endregion

        #region MobileTransactionsQueries
        /// <summary>
        /// Returns one head row by code within a read-only transaction. The flags are passed
        /// straight through, so onlyOpen decides whether closed heads can be returned, and
        /// loadLines and loadEntries decide how much is filled in.
        /// </summary>
        public MobileTransactionHeadRow MobileTransactionHeads_GetForHeadCode(BxDBConnectionParams session, string headCode, bool onlyOpen, bool loadLines, bool loadEntries)
        {
            using (BxIDALTransaction dalTx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    MobileTransactionHeadRow headRow = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(dalTx)
                        .MobileTransactionHeads_GetForHeadCode(headCode, onlyOpen, loadLines, loadEntries);

                    dalTx.Commit();
                    return headRow;
                }
                catch
                {
                    dalTx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Every poster in this class calls this first. The last argument passed to the data layer
        /// is fixed at 0.
        /// </summary>
        public List<MobileTransactionHeadRow> MobileTransactionHeads_QueryForHeadCodes(BxDBConnectionParams session, List<string> headCodes, bool onlyOpen, bool loadLines, bool loadEntries)
        {
            using (BxIDALTransaction dalTx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    List<MobileTransactionHeadRow> retVal = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(dalTx)
                        .MobileTransactionHeads_QueryForHeadCodes(headCodes, onlyOpen, loadLines, loadEntries, 0);

                    dalTx.Commit();
                    return retVal;
                }
                catch
                {
                    dalTx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards a navigation request, such as moving from pkValue in the given direction, to
        /// the data layer. It returns the resulting key text and reports through resultType how the
        /// navigation ended.
        /// </summary>
        public string MobileTransactionHeads_Navigate(BxDBConnectionParams session, BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
        {
            using (BxIDALTransaction dalTx = this.StartReadOnlyTransaction(session))
            {
                try
                {
                    string navigationResult = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(dalTx)
                        .MobileTransactionHeads_Navigate(type, pkValue, out resultType);

                    dalTx.Commit();
                    return navigationResult;
                }
                catch
                {
                    dalTx.Rollback();
                    throw;
                }
            }
        }
        #endregion

        #region MobileTransationModifications
        /// <summary>
        /// Writes toStatus to each head and its child rows and commits at once. Because the
        /// caller's posting runs later in a separate DI transaction, the status change stays
        /// committed even if that posting fails.
        /// </summary>
        private void SetHeadAndChildrenStatus(BxDBConnectionParams session, List<string> headCodes, VVTransactionStatusEnum toStatus)
        {
            using (BxIDALTransaction dalTx = this.StartReadWriteTransaction(session))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(dalTx).MobileTransactions_SetHeadAndChildrenToStatus(headCodes, toStatus);
                    dalTx.Commit();
                }
                catch
                {
                    dalTx.Rollback();
                    throw;
                }
            }
        }
        #endregion

        #region Deliveries
        /// <summary>
        /// Loads and marks the heads Pending, fetches additional expenses keyed by head code, and
        /// then takes the cash-and-carry path or the sales-order / AR reserve invoice path.
        /// isReserveInvoice and terminalID reach only the cash-and-carry poster as flags.
        /// </summary>
        public virtual List<int> Deliveries_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empID, string terminalID, bool isCashAndCarry, bool isReserveInvoice, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            // The expenses are looked up per head by Code in the posters, and a head with no entry
            // gets null.
            Dictionary<string, List<Dictionary<string, object>>> additionalExpenses = UserQueries_GetDocumentAdditionalExpensesForHeadCodes(session, transactionHeadRows, empID, terminalID, null);

            List<int> retVal = new List<int>();
            if (isCashAndCarry)
                retVal = this.Deliveries_PostFromTransactionsForPickListOrCashAndCarry(session, transactionHeadRows, empID, terminalID, isReserveInvoice, userFields, additionalExpenses, branchId);
            else
                retVal = this.Deliveries_PostFromTransactionsForSalesOrderOrARReserveInvoice(session, transactionHeadRows, empID, terminalID, userFields, additionalExpenses, branchId);
        
            return retVal;
        }
        #endregion

        #region SalesOrders
        /// <summary>
        /// Updates the existing sales order docEntry from the lines of one mobile head and returns
        /// the list produced by the sales-order object.
        /// </summary>
        public virtual List<int> SalesOrders_UpdateSOFromHeadCode(BxDBConnectionParams session, int docEntry, string updateSourceHeadCode, int empId, Dictionary<string, object> userFields, int branchId)
        {
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // The head is read through the DI transaction itself, and only if it is still
                    // open, with lines and entries loaded.
                    MobileTransactionHeadRow transactionHeadRow = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(sboTx)
                        .MobileTransactionHeads_GetForHeadCode(updateSourceHeadCode, true, true, true);

                    // An unknown or closed head ends the call with null before anything is posted
                    // or committed.
                    if (transactionHeadRow == null)
                        return null;

                    List<int> retVal = BxMobileLMSBOFactoryImpl.Me.GetSalesOrders(sboTx).UpdateSOFromHeadCode(docEntry, transactionHeadRow, empId, userFields, branchId);
                    sboTx.Commit();
                    return retVal;
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Loads and marks the heads Pending, fetches additional expenses by head code, then posts
        /// one sales order per head.
        /// </summary>
        public virtual List<int> SalesOrders_PostForHeadCodes(BxDBConnectionParams session, List<string> headCodes, int empId, string terminalId, Dictionary<string, object> userFields, int branchId)
        {
            List<MobileTransactionHeadRow> transactionHeadRows = this.MobileTransactionHeads_QueryForHeadCodes(session, headCodes, true, true, true);

            #region Set to Pending - starts the editability countdown
            SetHeadAndChildrenStatus(session, transactionHeadRows.Select(h => h.Code).ToList(), VVTransactionStatusEnum.Pending);
            #endregion

            Dictionary<string, List<Dictionary<string, object>>> additionalExpenses = UserQueries_GetDocumentAdditionalExpensesForHeadCodes(session, transactionHeadRows, empId, terminalId, null);

            return SalesOrders_PostFromTransactions(session, transactionHeadRows, empId, terminalId, userFields, additionalExpenses, branchId);
        }
        #endregion

        #region Deliveries + Packing UC
        /// <summary>
        /// Posts the package contents of delivery deliveryDocEntry in one DI transaction.
        /// itemsInPackages maps a string key to per-int decimal quantities and is passed through
        /// unchanged. On success the result is always an empty list.
        /// </summary>
        public virtual List<int> DeliveryPackages_Post(BxDBConnectionParams session, int deliveryDocEntry, int packageNumber, Dictionary<string, Dictionary<int, decimal>> itemsInPackages)
        {
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    BxMobileLMSBOFactoryImpl.Me.GetDeliveries(sboTx).DeliveryPackages_Post(deliveryDocEntry, packageNumber, itemsInPackages);
                    sboTx.Commit();
                    return new List<int>();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }

        }
        #endregion

        #region private
        #region Deliveries
        /// <summary>
        /// Posts a delivery for each head on the pick-list / cash-and-carry path. Each head's
        /// consignment flag and expenses are worked out separately, and the three settings below
        /// are read once and shared by every head.
        /// </summary>
        private List<int> Deliveries_PostFromTransactionsForPickListOrCashAndCarry(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empId, string terminalId, bool isReserveInvoice,
            Dictionary<string, object> userFields, Dictionary<string, List<Dictionary<string, object>>> additionalExpenses, int branchId)
        {
            // Creation types are fetched before the DI transaction starts. A missing head code or
            // a null map means the head is not consignment.
            Dictionary<string, int> headCodesCreationTypes = this.UserQueries_GetDocumentCreationTypesForHeadCodes(session, transactionHeadRows, empId, terminalId);

            List<int> retVal = new List<int>();
            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // The BXDNCTLD and BXCUVTD config flags come from the DI transaction's general
                    // object. The back-order setting comes from SBOAdministrationGet using the
                    // session, not sboTx.
                    bool udfDisableForDocTypeWTQ = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXDNCTLD", false, false);

                    bool backOrderLMS = this.SBOAdministrationGet(session).BackOrderSBO;
                    bool udfDisableForDocTypeARAndSTS = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXCUVTD", false, false);
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        // A head is consignment only when its own creation type is WebBased. This
                        // differs from goods receipts, where one WebBased head flags its whole
                        // group.
                        bool isConsignmentHead = headCodesCreationTypes != null && headCodesCreationTypes.ContainsKey(transactionHeadRow.Code)
                                && headCodesCreationTypes[transactionHeadRow.Code] == (int)CreationType.WebBased;
                        List<Dictionary<string, object>> headAdditionalExpenses = additionalExpenses.ContainsKey(transactionHeadRow.Code) ? additionalExpenses[transactionHeadRow.Code] : null;
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetDeliveries(sboTx).Delivery_PostForPickListOrCashAndCarry(transactionHeadRow, empId, isConsignmentHead, isReserveInvoice, userFields, headAdditionalExpenses, branchId, backOrderLMS, udfDisableForDocTypeWTQ, udfDisableForDocTypeARAndSTS);
                        retVal.Add(docEntry);
                    }

                    // The timing wrapper covers only the commit, and any exception from Commit
                    // reaches the catch below and rolls back.
                    using (new BXPerformanceBottleneckDetector("Deliveries_PostFromTransactionsForPickListOrCashAndCarry__sboTx.Commit()", 0))
                    {
                        sboTx.Commit();
                    }
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }

        /// <summary>
        /// Posts one delivery per head based on sales orders or AR reserve invoices, with each
        /// head's consignment flag and expenses handled as on the cash-and-carry path but without
        /// the reserve-invoice and back-order inputs.
        /// </summary>
        private List<int> Deliveries_PostFromTransactionsForSalesOrderOrARReserveInvoice(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empID, string terminalID,
            Dictionary<string, object> userFields, Dictionary<string, List<Dictionary<string, object>>> additionalExpenses, int branchId)
        {
            Dictionary<string, int> headCodesCreationTypes = this.UserQueries_GetDocumentCreationTypesForHeadCodes(session, transactionHeadRows, empID, terminalID);

            List<int> retVal = new List<int>();

            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    // BXDNCTLD and BXCUVTD are read once per call, and every head's delivery
                    // receives the same two values.
                    bool udfDisableForDocTypeRIN_OR_DLN = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXDNCTLD", false, false);
                    bool udfDisableForDocTypeARAndSTS = BxMobileLMSBOFactoryImpl.Me.GetGeneral(sboTx).GetConfigBoolValue("BXCUVTD", false, false);

                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        bool isConsignmentHead = headCodesCreationTypes != null && headCodesCreationTypes.ContainsKey(transactionHeadRow.Code)
                                && headCodesCreationTypes[transactionHeadRow.Code] == (int)CreationType.WebBased;
                         List<Dictionary<string, object>> headAdditionalExpenses = additionalExpenses.ContainsKey(transactionHeadRow.Code) ? additionalExpenses[transactionHeadRow.Code] : null;
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetDeliveries(sboTx).Delivery_PostForSalesOrderOrARReserveInvoice(transactionHeadRow, empID, isConsignmentHead, userFields, headAdditionalExpenses, branchId, udfDisableForDocTypeRIN_OR_DLN, udfDisableForDocTypeARAndSTS);
                        retVal.Add(docEntry);
                    }

                    using (new BXPerformanceBottleneckDetector("Deliveries_PostFromTransactionsForSalesOrderOrARReserveInvoice__sboTx.Commit()", 0))
                    {
                        sboTx.Commit();
                    }
                }
                catch(Exception ex)
                {
                    sboTx.Rollback();
                    throw ex;
                }
            }
            #endregion
            return retVal;
        }
        #endregion
        #region SalesOrders
        /// <summary>
        /// Posts one sales order per head in a single DI transaction, passing each head's
        /// consignment flag and its own expenses, or null when the head has none. Any failure rolls
        /// back all orders and rethrows.
        /// </summary>
        private List<int> SalesOrders_PostFromTransactions(BxDBConnectionParams session, List<MobileTransactionHeadRow> transactionHeadRows, int empId, string terminalId,
            Dictionary<string, object> userFields, Dictionary<string, List<Dictionary<string, object>>> additionalExpenses, int branchId)
        {
            // Creation types are read before the DI transaction is opened. A head counts as
            // consignment only when its own entry is WebBased.
            Dictionary<string, int> headCodesCreationTypes = this.UserQueries_GetDocumentCreationTypesForHeadCodes(session, transactionHeadRows, empId, terminalId);
            List<int> retVal = new List<int>();

            #region Create transaction, process, commit
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(session, false))
            {
                try
                {
                    foreach (MobileTransactionHeadRow transactionHeadRow in transactionHeadRows)
                    {
                        bool isConsignmentHead = headCodesCreationTypes != null && headCodesCreationTypes.ContainsKey(transactionHeadRow.Code)
                                && headCodesCreationTypes[transactionHeadRow.Code] == (int)CreationType.WebBased;
                        List<Dictionary<string, object>> headAdditionalExpenses = additionalExpenses.ContainsKey(transactionHeadRow.Code) ? additionalExpenses[transactionHeadRow.Code] : null;
                        int docEntry = BxMobileLMSBOFactoryImpl.Me.GetSalesOrders(sboTx).Post(transactionHeadRow, empId, isConsignmentHead, userFields, headAdditionalExpenses, branchId);
                        retVal.Add(docEntry);
                    }

                    sboTx.Commit();
                }
                catch
                {
                    sboTx.Rollback();
                    throw;
                }
            }
            #endregion
            return retVal;
        }
        #endregion
       #endregion

    }
}
