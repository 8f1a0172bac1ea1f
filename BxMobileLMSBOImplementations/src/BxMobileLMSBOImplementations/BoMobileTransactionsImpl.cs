using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using BxLibCore;

using BxDALInterfaces;

using BxMobileLMSDataSets;
using BxMobileLMSLocalization;

using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <remarks>
    /// <para>This is the basic implementation of the Business Object <see cref="BoMobileTransactionsImpl"/>.</para>
    /// <para>You SHOULD inherit from this base class to extend the implementation, rather than directly implementing the IMFMBoP* interfaces!</para>
    /// </remarks>
    /// <seealso cref="BxDALInterfaces.BxIDALTransaction"/>
    /// <seealso cref="BxMobileLMSDataSets.BxMobileLMSDataSet" />
    /// <seealso cref="BxMobileLMSBOFactoryImpl"/>
    public class BoMobileTransactionsImpl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="transaction">      The transaction. </param>
        public BoMobileTransactionsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        private readonly BxIDALTransaction myTransaction;
        private static readonly BxDictionary<string, int> DocNumberCache = new BxDictionary<string, int>();

        private enum DocumentDirectionEnum
        {
            Sales,
            Purchase,
            None
        }

        private MobileTransactionHeadRow GetHead(string headCode)
        {
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCode);

            MobileTransactionHeadDataTable heads = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, null);

            return heads.Count >= 1 ? heads[0] : null;
        }

        private MobileTransactionHeadRow GetHeadIfExistsForParams(MobileTransactionParameters transactionParams)
        {
            bool isFreeInventoryTransfer = transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None;
            bool isIssueForProduction = transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itIssueForProduction && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder;
            bool isReceiptFromProduction = transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder;

            // These document and base-type combinations without a base document return null, so
            // PrepareMobileTransactionHead always creates a new head for them.
            if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itDeliveryNote && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {
                return null;
            }
            else if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {
                return null;
            }
            else if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceiptPO && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {
                return null;
            }
            else if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceipt && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {
                return null;
            }
            else if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsIssue && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {
                return null;
            }  
            else
            {
                string employeeFilter = null;
                // For a free inventory transfer, an open head is reused only when flag BXMLMIST is
                // on. Flag BXTSFWS additionally limits that reuse to heads of the same employee.
                if (isFreeInventoryTransfer)
                {
                    if (!BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMLMIST", false, false))
                    {
                        return null;
                    }
                    if (BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFWS", false, false))
                    {
                        employeeFilter = " AND " +
                            BxCoreUtility.ClauseEQ(
                            BxMobileLMSDataSet.Me.MobileTransactionHead.EmployeeIDColumn,
                            transactionParams.EmployeeID);
                    }
                }

                // For production issues and receipts, flags BXTSFPI and BXTSFPR make each employee
                // get their own head for the same production order.
                bool filterByEmployee = (isIssueForProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPI", false, false)) ||
                    (isReceiptFromProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false));
                if (filterByEmployee)
                {
                    employeeFilter = " AND " +
                        BxCoreUtility.ClauseEQ(
                        BxMobileLMSDataSet.Me.MobileTransactionHead.EmployeeIDColumn,
                        transactionParams.EmployeeID);
                }

                // Find open transaction head
                string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, transactionParams.BaseDocEntry)
                    + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn,
                    BxMobileLMSDataSet.VVDocumentType.ToInt(transactionParams.BaseDocType))
                    + " AND " + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn,
                    BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled))
                    + " AND " + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn,
                    BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsConverted));

                // An inventory transfer against a sales order is matched either only to lines
                // whose base line is the DraftBatchTransfer marker, or only to the other lines.
                // This keeps a batch transfer and an ordinary transfer of the same order on
                // separate heads.
                if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder)
                {
                    // batch transfers for a sales order are marked with a special base line and are kept apart
                    // from the ordinary transfers for the same sales order...
                    if (transactionParams.BaseDocLine == BxMobileLMSTransientDocTypes.DraftBatchTransfer)
                    {
                        filter += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, BxMobileLMSTransientDocTypes.DraftBatchTransfer);
                    }
                    else
                    {
                        // The IS NULL branch is needed because in SQL, NE alone drops rows whose
                        // base line is null.
                        filter += " AND (" + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, BxMobileLMSTransientDocTypes.DraftBatchTransfer)
                        + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")";
                    }
                }
                // A delivery note against a sales order is likewise split on the
                // DraftDeliveryTransfer marker, which is stored in DocLine rather than
                // BaseDocLine.
                if (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itDeliveryNote && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder)
                {
                    // there are two batch transfer transactions that refer to sales order - one to the sales order itself
                    // and the second one for delivery request...
                    if (transactionParams.DocLine == BxMobileLMSTransientDocTypes.DraftDeliveryTransfer)
                    {
                        filter += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, BxMobileLMSTransientDocTypes.DraftDeliveryTransfer);
                    }
                    else
                    {
                        filter += " AND (" + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, BxMobileLMSTransientDocTypes.DraftDeliveryTransfer)
                        + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn) + ")";
                    }
                }

                List<string> headCodes = new List<string>();
                MobileTransactionLineDataTable lineRows = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(filter, null);
                MobileTransactionHeadDataTable headRows = null;

                if (lineRows.Count < 1)
                {
                    return null;
                }
                else
                {
                    foreach (MobileTransactionLineRow line in lineRows)
                    {
                        if (!headCodes.Contains(line.HeadCode))
                            headCodes.Add(line.HeadCode);
                    }

                    // employeeFilter is either null or begins with " AND ". Concatenating a null
                    // string in C# adds nothing, so the filter stays valid either way.
                    filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(transactionParams.DocType))
                        + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes)
                        + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.IsDraftColumn, transactionParams.IsDraft)
                        + employeeFilter;
                    headRows = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, null);
                    // With several matching heads only the first one returned is used, and no sort
                    // order is requested. The row is re-read through GetHead, so the caller gets a
                    // row from a table of its own.
                    return headRows.Count < 1 ? null : GetHead(headRows[0].Code);
                }
            }
        }

        // 20120926 - Inserted from MFMFactoryImpl added support for transient columns
        /// <summary>
        /// Queries the <see cref="MobileTransactionHeadDataTable"/>, <see cref="MobileTransactionLineDataTable"/> and <see cref="MobileTransactionEntryDataTable"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        ///  This will query <see cref="MobileTransactionHeadDataTable"/>, and <see cref="MobileTransactionLineDataTable"/> and <see cref="MobileTransactionEntryDataTable"/>
        /// </para>
        /// <para>
        ///  <paramref name="headWhereClause"/>, <paramref name="linesEntriesWhereClause"/> will build a filter we will use in queries - notice that the linesEntriesWherClause is valid on both the line and entry tables.
        ///  Notice that this function usually is used when querying records for document copy.
        /// </para>
        /// </remarks>
        /// <param name="headWhereClause">          Where clause used when querying <see cref="MobileTransactionHeadDataTable"/>. </param>
        /// <param name="linesEntriesWhereClause">  Where clause used when querying <see cref="MobileTransactionLineDataTable"/> and <see cref="MobileTransactionEntryDataTable"/>. </param>
        /// <param name="loadLines">                True to load lines. </param>
        /// <param name="loadEntries">              True to load entries. </param>
        /// <returns>   <see cref="MobileTransactionHeadDataTable"/>. </returns>
        public virtual MobileTransactionHeadDataTable Query(string headWhereClause, string linesEntriesWhereClause, bool loadLines, bool loadEntries)
        {
            // The head clause and the EXISTS subquery are joined by AND. With neither clause, a
            // null filter queries all heads.
            string filter = "";

            // Filter for head table
            if (!BxCoreUtility.IsEmpty(headWhereClause))
                filter += headWhereClause;

            // Filter for lines and entries join
            if (!BxCoreUtility.IsEmpty(linesEntriesWhereClause))
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter += " AND ";

                // The subquery keeps only heads that have at least one line and one entry matching
                // linesEntriesWhereClause, so that clause may refer to columns of both tables.
                filter += "EXISTS (SELECT 1 FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + ", "
                    + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionEntry) + " WHERE "
                    + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn)
                    + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, BxMobileLMSDataSet.Me.MobileTransactionEntry.HeadCodeColumn)
                    + " AND " + linesEntriesWhereClause
                    + ")";
            }
            
            if (BxCoreUtility.IsEmpty(filter))
                filter = null;

            // Heads come back sorted by zero-padded code, which is numeric order for numeric
            // codes.
            string sortColumns = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn);

            MobileTransactionHeadDataTable heads = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, sortColumns);

            // No need to fill lines and card - return head only
            if (!loadLines)
                return heads;

            List<MobileTransactionHeadRow> rows = new List<MobileTransactionHeadRow>();
            foreach (MobileTransactionHeadRow headRow in heads)
                rows.Add(headRow);

            // Lines are always loaded for every head here, while open and closed lines alike are
            // kept because onlyOpen is false.
            MobileTransactionHeads_FillTransientFields(rows, false, loadEntries);

            return heads;
        }

       

        // 20120926 - Inserted from MFMFactoryImpl - Added mobile employee on mobile transaction header when its QIS LMS
        /// <summary>
        /// Prepares the mobile transaction head, i.e. an insert or update will be done on <see cref="MobileTransactionHeadDataTable"/>.
        /// </summary>
        /// <remarks>
        /// <paramref name="p"/> holds all transaction information, <paramref name="seq"/> is the <see cref="BxISequenceService"/>
        /// that will generate auto numbers for missing internal keys - the internal key of the generated or updated row will be returned.
        /// </remarks>
        /// <param name="p">    The parameters. </param>
        /// <param name="seq">  The sequence. </param>
        /// <returns>   The new mobile transaction head. </returns>
        public virtual string PrepareMobileTransactionHead(MobileTransactionParameters p, BxISequenceService seq)
        {
            // An explicit head code takes priority. Without one, an open head matching the
            // parameters is looked for, and a new head is created only when neither finds a row.
            MobileTransactionHeadRow row = !BxCoreUtility.IsEmpty(p.HeadCode) ? GetHead(p.HeadCode) : GetHeadIfExistsForParams(p);

            if (row == null)
            {
                MobileTransactionHeadDataTable table = BxMobileLMSDataSet.Me.NewMobileTransactionHeadDataTable();
                row = table.NewMobileTransactionHeadRow();
                // The code comes from the sequence service. Each call consumes a number, even if
                // the insert later fails.
                BxCoreUtility.SetCodeAndName(row, seq.GetNextNumber(), false);
                row.BusinessLogicUnitID = p.BusinessLogicUnitID;
                
                row.CardCode = p.CardCode;
                row.DocDate = p.DocDate;
                row.DocType = p.DocType;
                row.ExternalDocNumber = p.ExternalDocumentNumber;
                row.IsDraft = p.IsDraft;
                row.OriginatorSystem = p.OriginatorSystem;
                // Creation and posting time share the same now. Time is kept to the minute only,
                // because BxTime gets the hour and minute.
                row.CreationDate = row.PostingDate = DateTime.Now;
                row.PostingTime = row.CreationTime = new BxTime(DateTime.Now.Hour, DateTime.Now.Minute);
                // Processing fields start empty and the retry count at zero. SetErrorToHeads and
                // SetDocumentToHeads fill them in later.
                row.ProcessingDate = BxCoreUtility.NULL_Date;
                row.ProcessingTime = new BxTime();
                row.ProcessingErrorMessage = null;
                row.ProcessingHasError = false;
                row.ProcessingRetryCount = 0;
                row.Ref2 = p.Ref2;
                row.Remarks = p.Remarks;
                row.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared;
                // 20120926 - Inserted from MFMFactory - employee id
                row.EmployeeID = p.EmployeeID;
                // 20120926 - Inserted from Server Service implementation
                row.POI = p.POI;

                // 20120926 - Inserted from Server Service implementation
                row.FolioNoFrom = p.FolioNumberFrom;
                // 20120926 - Inserted from Server Service implementation
                row.FolioNoTo = p.FolioNumberTo;


                // The transient fields are filled before the insert. Any line rows loaded for an
                // existing head code are attached to the row.
                MobileTransactionHeads_FillTransientFields(new List<MobileTransactionHeadRow>() { row }, false, false);

                myTransaction.InsertDataRow(row);
            }
            else
            {
                // On update, DocType, DocDate, EmployeeID, status and creation stamps are left
                // unchanged. Only the posting stamp is refreshed.
                row.BusinessLogicUnitID = p.BusinessLogicUnitID;
                row.ExternalDocNumber = p.ExternalDocumentNumber;
                row.CardCode = p.CardCode;
                row.IsDraft = p.IsDraft;
                row.OriginatorSystem = p.OriginatorSystem;
                row.PostingDate = DateTime.Now;
                row.PostingTime = new BxTime(DateTime.Now.Hour, DateTime.Now.Minute);
                row.Ref2 = p.Ref2;
                row.Remarks = p.Remarks;
                // 20120926 - Inserted from Server Service implementation
                row.POI = p.POI;
                row.FolioNoFrom = p.FolioNumberFrom;
                row.FolioNoTo = p.FolioNumberTo;
                MobileTransactionHeads_FillTransientFields(new List<MobileTransactionHeadRow>() { row }, false, false);

                myTransaction.UpdateDataRow(row);
            }

            return row.Code;
        }

        /// <summary>
        /// Mobile transaction heads_ fill transient fields 2.
        /// </summary>
        /// <param name="heads">    The heads. </param>
        /// <param name="onlyOpen"> true to only open. </param>
        /// <param name="loadEntries">  true to load entries</param>
        protected virtual void MobileTransactionHeads_FillTransientFields(List<MobileTransactionHeadRow> heads, bool onlyOpen, bool loadEntries)
        {
            if (heads == null || heads.Count < 1)
                return;

            List<string> headCodes = new List<string>();
            List<string> cardCodes = new List<string>();
            foreach (var head in heads)
            {
                if (!headCodes.Contains(head.Code))
                    headCodes.Add(head.Code);

                if (!cardCodes.Contains(head.CardCode))
                    cardCodes.Add(head.CardCode);
            }
            // Lines are loaded once for all heads and then split per head below, which avoids one
            // query per head.
            List<MobileTransactionLineRow> lines = MobileTransactionLines_QueryForHeadCodes(headCodes, onlyOpen, loadEntries);
            // 20120926 - Inserted from MFMFactoryImpl - added card names for head rows
            List<BusinessPartnersRow> partners = BxMobileLMSBOFactoryImpl.Me.GetBusinessPartners(myTransaction).QueryByCardCodes(cardCodes);
            foreach (MobileTransactionHeadRow head in heads)
            {
                // This compares strings, so head codes must match exactly as stored.
                head.Lines = (from l in lines where l.HeadCode == head.Code select l).ToList();
                head.LineCountTrans = head.Lines == null ? 0 : head.Lines.Count;
                if (head.Lines != null && head.Lines.Count > 0)
                {
                    foreach (var line in head.Lines)
                    {
                        // The head's base document type is taken from its first line only. Lines
                        // are assumed to share one base document type.
                        head.BaseDocTypeTrans = line.BaseDocType;
                        break;
                    }
                }
                else
                {
                    head.BaseDocTypeTrans = BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None;
                }

                // SingleOrDefault throws if the partner query returns two rows with the same card
                // code.
                BusinessPartnersRow partner = partners.SingleOrDefault(p => p.CardCodeSBO == head.CardCode);
                if (partner != null)
                    head.CardName = partner.CardNameSBO;
            }
        }

        /// <summary>
        /// Gets the mobile transaction line by <paramref name="headCode"/> and filled with <paramref name="transactionParams"/>.
        /// </summary>
        /// <param name="headCode">             The head code. </param>
        /// <param name="transactionParams">    The transaction parameters. </param>
        /// <returns>   The mobile transaction row. </returns>
        public virtual MobileTransactionLineRow GetLine(string headCode, MobileTransactionParameters transactionParams)
        {
            // Looks up the line that a parameter set maps to within one head. The match is by base
            // document, item, warehouse, document type and, for transfers, the target warehouse.
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn, headCode)
                + " AND " + (BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, transactionParams.BaseDocEntry))
                + " AND " + (transactionParams.BaseDocLine >= 0 || transactionParams.BaseDocLine == BxMobileLMSTransientDocTypes.DraftBatchTransfer
                            ? BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, transactionParams.BaseDocLine)
                            : "(" + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, BxMobileLMSTransientDocTypes.DraftBatchTransfer)
                            + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")")
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(transactionParams.BaseDocType))
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.ItemCodeColumn, transactionParams.ItemCode)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.WHCodeColumn, transactionParams.WarehouseCode)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(transactionParams.DocType))
                + (transactionParams.DocEntry > 0 ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocEntryColumn, transactionParams.DocEntry)
                            : " AND " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.DocEntryColumn))
                + (transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.ToWHCodeColumn, transactionParams.ToWarehouseCode)
                            : string.Empty);           
                // Used in BatchTransfer
                if (transactionParams.DocLine == BxMobileLMSTransientDocTypes.DraftDeliveryTransfer)
                {
                    filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, transactionParams.DocLine);
                }
                else
                {
                    filter += (transactionParams.DocEntry > 0 && transactionParams.DocLine >= 0 ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, transactionParams.DocLine)
                                : " AND " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn));                    
                }

            MobileTransactionLineDataTable table = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(filter, null);
            MobileTransactionLineRow line = table.Count >= 1 ? table[0] : null;
            // Seen Bug ID#43655, ID#43695
            // In this case we did not have entry added for serial manage and step 2, so if we not check the serials already exist line items row will be updated and serial/batch will not appear in free serial numbers data table (MFM) later.
            // Mobile transaction lines. Check if the serials/batches already exist in Step 3. If they already exist proceed to add the entries first.
            if (line != null && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMLMIST", false, false) && transactionParams.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None && transactionParams.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer)
            {
                // This goes through the factory rather than this instance, so an override
                // registered there is the one that runs.
                List<MobileTransactionEntryRow> entryRows = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionEntries_GetForDocLine(line.Code, true);
                if (entryRows != null &&
                    ((transactionParams.ToBinInternalNumber > 0 &&
                    (from e in entryRows select e.BinCodeInternalNumber).Contains(transactionParams.ToBinInternalNumber)) ||
                    (transactionParams.BinInternalNumber > 0 &&
                    (from e in entryRows select e.ToBinCodeInternalNumber).Contains(transactionParams.BinInternalNumber))))
                {
                    line = null;
                }
            }
            return line;

        }

        /// <summary>
        /// Deletes the entries described by <paramref name="entryCodes"/>.
        /// </summary>
        /// <param name="entryCodes">   The entry codes. </param>
        public virtual void DeleteEntries(List<string> entryCodes)
        {
            if (entryCodes == null || entryCodes.Count < 1)
                return;

            string sql = "DELETE FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionEntry)
                 + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn, entryCodes);

            // The recordset runs the DELETE and is disposed at once, because no rows come back.
            using (myTransaction.GetRecordset(sql))
            {
                // do nothing...
            }
        }

        /// <summary>
        /// Prepares the mobile transaction lines based on list of connected mobile transaction parameters and a mobile
        /// transaction header code (it assumes that the mobile transaction head code is valid and that it exists in
        /// mobile transaction header table).
        /// </summary>
        /// <remarks>
        /// This function will prepare all lines that are described via <paramref name="transactionParamList"/>. By design
        /// that list presentation references to the same "origin document line"/warehouse tuple - meaning that it is a
        /// list of free serial codes or free batch codes. The function will return an ordered list of prepared line codes
        /// that are used on next preparing step - preparing the deepest mobile transaction hierarchy level - the mobile
        /// transaction entries.
        /// </remarks>
        /// <param name="transactionParamList"> [in,out] List of transaction params. </param>
        /// <param name="headCode">             The head code. </param>
        /// <param name="seq">                  The sequence. </param>
        /// <returns>   The new mobile transaction lines. </returns>
        public virtual List<string> PrepareMobileTransactionLines(ref List<MobileTransactionParameters> transactionParamList, string headCode, BxISequenceService seq)
        {
            List<string> lineCodes = new List<string>();
            foreach (MobileTransactionParameters p in transactionParamList)
            {
                // Each parameter resolves to an existing line or a new one. The same line code can
                // therefore appear more than once in the returned list.
                MobileTransactionLineRow lineRow = GetLine(headCode, p);

                if (lineRow == null)
                {
                    MobileTransactionLineDataTable table = BxMobileLMSDataSet.Me.NewMobileTransactionLineDataTable();
                    lineRow = table.NewMobileTransactionLineRow();
                    BxCoreUtility.SetCodeAndName(lineRow, seq.GetNextNumber(), false);
                    lineRow.AccountCode = p.AccountCode;
                    lineRow.BaseDocEntry = p.BaseDocEntry;
                    lineRow.BaseDocLine = p.BaseDocLine;
                    lineRow.BaseCardCode = p.BaseDocCardCode;
                    lineRow.BaseDocType = p.BaseDocType;
                    lineRow.CloseSourceLine = p.CloseSourceLine;
                    lineRow.Currency = p.Currency;
                    lineRow.DistributionRuleCode = p.DistributionRuleCode;
                    // DocLine is only set for the delivery-transfer marker. Other new lines keep
                    // DocLine empty, which GetLine expects when no document exists.
                    if (p.DocLine == BxMobileLMSTransientDocTypes.DraftDeliveryTransfer)
                    {
                        lineRow.DocLine = p.DocLine;
                    }
                    lineRow.DocType = p.DocType;
                    lineRow.HeadCode = headCode;
                    lineRow.ItemCode = p.ItemCode;
                    lineRow.PriceListNumber = p.PriceListNumber;
                    lineRow.ToWHCode = p.ToWarehouseCode;
                    lineRow.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared;
                    lineRow.UnitPrice = p.UnitPrice;
                    lineRow.WHCode = p.WarehouseCode;

                    myTransaction.InsertDataRow(lineRow);

                    lineCodes.Add(lineRow.Code);
                }
                else
                {
                    // An update leaves DocLine, DocType and TransactionStatus untouched.
                    lineRow.AccountCode = p.AccountCode;
                    lineRow.BaseDocEntry = p.BaseDocEntry;
                    lineRow.BaseDocLine = p.BaseDocLine;
                    lineRow.BaseDocType = p.BaseDocType;
                    lineRow.BaseCardCode = p.BaseDocCardCode;
                    lineRow.CloseSourceLine = p.CloseSourceLine;
                    lineRow.Currency = p.Currency;
                    lineRow.DistributionRuleCode = p.DistributionRuleCode;
                    lineRow.HeadCode = headCode;
                    lineRow.ItemCode = p.ItemCode;
                    lineRow.PriceListNumber = p.PriceListNumber;
                    lineRow.ToWHCode = p.ToWarehouseCode;

                    lineRow.UnitPrice = p.UnitPrice;
                    lineRow.WHCode = p.WarehouseCode;

                    myTransaction.UpdateDataRow(lineRow);

                    lineCodes.Add(lineRow.Code);
                }
                // The head and line codes are written back into the parameters.
                // PrepareMobileTransactionEntries relies on them to match and create entries.
                p.HeadCode = headCode;
                p.LineCode = lineRow.Code;
            }
            return lineCodes;
        }

        /// <summary>
        /// Prepares the mobile transaction entries based on list of mobile transaction parameters connected to a list of
        /// mobile transaction lines.
        /// </summary>
        /// <remarks>
        /// 
        /// This function checks existing entries for given lines and deletes all entries that are no longer needed because of fine tuning
        /// in <paramref name="transactionParamList"/> - e.g. warehouse or bin location change. It also properly
        /// merges transaction parameters (merges quantities) in case there are logically same line items (e.g. lot or serial
        /// number manual update in QIS).
        /// 
        /// 
        /// It requires a list of generated mobile transaction line codes - <paramref name="lineCodes"/>.
        /// </remarks>
        /// <param name="transactionParamList"> List of transaction params. </param>
        /// <param name="lineCodes">            List of codes of the lines. </param>
        /// <param name="seq">                  The sequence. </param>
        public virtual void PrepareMobileTransactionEntries(List<MobileTransactionParameters> transactionParamList, List<string> lineCodes, BxISequenceService seq)
        {
            List<string> entryCodesToDelete = new List<string>();

            List<MobileTransactionEntryRow> entryRows = MobileTransactionEntries_GetForLineCodes(lineCodes, true);
            // Fast path for a single parameter in simple add mode. If an open entry already has
            // the same batch, document, head, item and single serial number, nothing is deleted or
            // inserted.
            if ( transactionParamList != null && transactionParamList.Count == 1 && transactionParamList[0].IsSimpleAddMode && entryRows != null) {
                MobileTransactionParameters par = transactionParamList[0];
                // if it is about to define exactly the same content - just skip the rest of this function - there is nothing to do...
                if (entryRows.Any(e =>
                    e.BatchNumber == par.BatchNum
                    && e.DocEntry == par.DocEntry
                    && e.DocLine == par.DocLine
                    && e.DocType == par.DocType
                    && e.HeadCode == par.HeadCode
                    && e.ItemCode == par.ItemCode
                    && par.SerialNumbers != null && par.SerialNumbers.Count == 1
                    && e.SerialNumber == par.SerialNumbers[0]))
                {
                    return;
                }
            }
                        
            // The stale-entry cleanup only runs when at least one parameter is not in simple add
            // mode. Simple add mode only ever adds quantities to entries and never removes them.
            if (entryRows != null && transactionParamList.Any(p=>!p.IsSimpleAddMode))
            {
                var transLines = MobileTransactionLines_GetForLineFilter(
                            BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, lineCodes));

                foreach (var entry in entryRows)
                {
                    // Free inventory transfers, meaning no base document while flag BXMLMIST is
                    // on, are skipped here and never deleted, even when no parameter matches them.
                    // Single throws if an entry's line code is missing from lineCodes' lines.
                    if(entry.DocType == BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer && transLines.Single(l => l.Code == entry.LineCode).BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMLMIST", false, false))
                    {}else if (transactionParamList.All(p => p.BatchNum != entry.BatchNumber
                                || p.BinCode != entry.BinCode
                                || p.BinInternalNumber != entry.BinCodeInternalNumber
                                || p.DocType != entry.DocType
                                || p.EmployeeID != entry.EmployeeID
                                || p.HeadCode != entry.HeadCode
                                || p.ItemCode != entry.ItemCode
                                || p.ItemPerMsr != entry.ItemsPerUnit
                                || p.LineCode != entry.LineCode
                                || p.Quantity != entry.Quantity
                                || p.IsRejected != entry.IsRejected
                                || p.SerialNumbers != null && !p.SerialNumbers.Contains(entry.SerialNumber)
                                || p.ToBinCode != entry.ToBinCode
                                || p.ToBinInternalNumber != entry.ToBinCodeInternalNumber
                                || p.UoMAbsEntry != entry.UoMAbsEntry
                                || p.UoMCode != entry.UoMCode
                                || p.BatchExpiryDate != entry.BatchExpiryDate
                                || p.BatchManufacturingDate != entry.BatchManufacturingDate
                                || p.SerialExpiryDate != entry.SerialExpiryDate
                                || p.SerialManufacturingDate != entry.SerialManufacturingDate
                                || p.BatchAttribute1 != entry.BatchAttribute1
                                || p.BatchAttribute2 != entry.BatchAttribute2
                                || p.SerialAttribute1 != entry.SerialAttribute1
                                || p.SerialAttribute2 != entry.SerialAttribute2))
                    {
                        entryCodesToDelete.Add(entry.Code);
                    }
                }
            }

            // The deletion must run before the re-query on the next line, so that the matching
            // below only sees entries that remain.
            DeleteEntries(entryCodesToDelete);

            // Refresh after delete
            entryRows = MobileTransactionEntries_GetForLineCodes(lineCodes, true);
            MobileTransactionEntryDataTable table = BxMobileLMSDataSet.Me.NewMobileTransactionEntryDataTable();

            foreach (MobileTransactionParameters trPar in transactionParamList)
            {
                // A parameter without serials gets one empty serial, so it still creates exactly
                // one entry row. That entry row stores an empty serial number.
                if (trPar.SerialNumbers == null)
                    trPar.SerialNumbers = new List<string> { string.Empty };

                foreach (string serial in trPar.SerialNumbers)
                {
                    if (entryRows != null)
                    {
                        // The match ignores quantity and the batch or serial attributes, unlike
                        // the delete check above. This lets an existing entry that differs only in
                        // quantity be found here.
                        MobileTransactionEntryRow row = entryRows.FirstOrDefault(e =>
                        e.BatchNumber == trPar.BatchNum
                                    && e.BinCode == trPar.BinCode
                                    && e.BinCodeInternalNumber == trPar.BinInternalNumber
                                    && e.DocType == trPar.DocType
                                    && e.EmployeeID == trPar.EmployeeID
                                    && e.HeadCode == trPar.HeadCode
                                    && e.ItemCode == trPar.ItemCode
                                    && e.ItemsPerUnit == trPar.ItemPerMsr
                                    && e.LineCode == trPar.LineCode
                                    && e.IsRejected == trPar.IsRejected
                                    && e.SerialNumber == serial
                                    && e.ToBinCode == trPar.ToBinCode
                                    && e.ToBinCodeInternalNumber == trPar.ToBinInternalNumber
                                    && e.UoMAbsEntry == trPar.UoMAbsEntry
                                    && e.UoMCode == trPar.UoMCode
                                    && e.BatchExpiryDate == trPar.BatchExpiryDate
                                    && e.BatchManufacturingDate == trPar.BatchManufacturingDate
                                    && e.SerialExpiryDate == trPar.SerialExpiryDate
                                    && e.SerialManufacturingDate == trPar.SerialManufacturingDate);

                        if (row != null)
                        {
                            // In simple add mode the scanned quantity is added to the existing
                            // entry. For example, an existing 2 plus a scanned 3 is stored as 5,
                            // and no new row is inserted.
                            if (trPar.IsSimpleAddMode)
                            {
                                row.Quantity += trPar.Quantity;
                                myTransaction.UpdateDataRow(row);
                                continue;
                            }
                            else if (row.Quantity == trPar.Quantity)
                            {
                                continue;
                            }
                        }
                    }

                    MobileTransactionEntryRow entryRow = table.NewMobileTransactionEntryRow();
                    BxCoreUtility.SetCodeAndName(entryRow, seq.GetNextNumber(), false);

                    // Any date that counts as null is normalized to NULL_Date, so the Write flags
                    // below can test against that single value.
                    if (BxMobileLMSDataSetUtils.IsNullDate(trPar.BatchExpiryDate))
                        trPar.BatchExpiryDate = BxCoreUtility.NULL_Date;

                    if (BxMobileLMSDataSetUtils.IsNullDate(trPar.BatchManufacturingDate))
                        trPar.BatchManufacturingDate = BxCoreUtility.NULL_Date;

                    if (BxMobileLMSDataSetUtils.IsNullDate(trPar.SerialExpiryDate))
                        trPar.SerialExpiryDate = BxCoreUtility.NULL_Date;

                    if (BxMobileLMSDataSetUtils.IsNullDate(trPar.SerialManufacturingDate))
                        trPar.SerialManufacturingDate = BxCoreUtility.NULL_Date;

                    entryRow.BatchAdmissionDate = BxCoreUtility.NULL_Date;
                    entryRow.BatchExpiryDate = trPar.BatchExpiryDate;
                    entryRow.BatchManufacturingDate = trPar.BatchManufacturingDate;
                    entryRow.BatchNotes = trPar.BatchDetails;
                    entryRow.Location = trPar.Location;
                    entryRow.BatchNumber = trPar.BatchNum;
                    entryRow.BatchWriteAdmissionDate = false;
                    // The batch dates are written only when a real date was supplied. Admission
                    // date and notes are never written from here.
                    entryRow.BatchWriteExpiryDate = trPar.BatchExpiryDate != BxCoreUtility.NULL_Date;
                    entryRow.BatchWriteManufacturingDate = trPar.BatchManufacturingDate != BxCoreUtility.NULL_Date;
                    entryRow.BatchAttribute1 = trPar.BatchAttribute1;
                    entryRow.BatchAttribute2 = trPar.BatchAttribute2;
                    entryRow.SerialAttribute1 = trPar.SerialAttribute1;
                    entryRow.SerialAttribute2 = trPar.SerialAttribute2;
                    entryRow.SerialNotes = trPar.SerialDetails;
                    entryRow.SerialManufacturingDate = trPar.SerialManufacturingDate;
                    entryRow.SerialExpiryDate = trPar.SerialExpiryDate;
                    entryRow.BatchWriteNotes = false;
                    entryRow.BinCode = trPar.BinCode;
                    entryRow.BinCodeInternalNumber = trPar.BinInternalNumber;
                    entryRow.DocType = trPar.DocType;
                    entryRow.EmployeeID = trPar.EmployeeID;
                    entryRow.HeadCode = trPar.HeadCode;
                    entryRow.ItemCode = trPar.ItemCode;
                    entryRow.ItemsPerUnit = trPar.ItemPerMsr;
                    entryRow.LineCode = trPar.LineCode;
                    entryRow.Quantity = trPar.Quantity;
                    entryRow.IsRejected = trPar.IsRejected;
                    entryRow.SerialNumber = serial;
                    entryRow.ToBinCode = trPar.ToBinCode;
                    entryRow.ToBinCodeInternalNumber = trPar.ToBinInternalNumber;
                    entryRow.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared;
                    entryRow.UoMAbsEntry = trPar.UoMAbsEntry;
                    entryRow.UoMCode = trPar.UoMCode;

                    myTransaction.InsertDataRow(entryRow);
                }
            }
        }

        /// <summary>
        /// Mobile transactions_ delete all entries and lines of inventory transfers for a stock transfer request line.
        /// </summary>
        /// <param name="baseDocEntry"> The base document entry. </param>
        /// <param name="baseDocLine">  The base document line. </param>
        public virtual void MobileTransactions_DeleteAllEntriesAndLinesForStockTransferRequest(int baseDocEntry, int baseDocLine)
        {
            MobileTransactions_DeleteEntriesAndLinesForDocLine(
                  baseDocEntry,
                  baseDocLine,
                  BxMobileLMSDataSet.VVDocumentTypeEnum.ist_StockTransferRequest,
                  BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer,
                  null);
        }


        /// <summary>
        /// Mobile transactions_ delete prepared entries and lines for document line and user.
        /// </summary>
        /// <param name="baseDocEntry">         The base document entry. </param>
        /// <param name="baseDocLine">          The base document line. </param>
        /// <param name="baseDocType">          Type of the base document. </param>
        /// <param name="docType">              Type of the document. </param>
        /// <param name="userId">               Identifier for the user. </param>
        public virtual void MobileTransactions_DeletePreparedEntriesAndLinesForDocLine(int baseDocEntry, int baseDocLine, int baseDocType, int docType, int userId)
        {
            MobileTransactions_DeleteEntriesAndLinesForDocLine(
                baseDocEntry,
                baseDocLine,
                BxMobileLMSDataSet.VVDocumentType.ToEnum(baseDocType),
                BxMobileLMSDataSet.VVDocumentType.ToEnum(docType),
                BxMobileLMSDataSetUtils.GetTransactionStateOpenList(),
                userId);
        }

        /// <summary>
        /// Mobile transactions_ delete entries and lines for document line.
        /// </summary>
        /// <param name="baseDocEntry">         The base document entry. </param>
        /// <param name="baseDocLine">          The base document line. </param>
        /// <param name="baseDocType">          Type of the base document. </param>
        /// <param name="docType">              Type of the document. </param>
        /// <param name="status">               The status to delete. </param>
        /// <param name="userId">               Identifier for the user. </param>
        public virtual void MobileTransactions_DeleteEntriesAndLinesForDocLine(int baseDocEntry, int baseDocLine, BxMobileLMSDataSet.VVDocumentTypeEnum baseDocType, BxMobileLMSDataSet.VVDocumentTypeEnum docType, List<BxMobileLMSDataSet.VVTransactionStatusEnum> status, int userId = 0)
        {
            // baseDocType is added to the filter only when baseDocLine is not the null int.
            // docType ist_None matches any document type.
            string lineFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntry)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, baseDocLine)
                + (!BxCoreUtility.IsNullInt(baseDocLine) ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(baseDocType)) : "")
                + (docType != BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(docType))
                : ""); 

            // A null status list deletes lines in any status.
            if (status != null)
            {
                List<int> statusValues = (from s in status select BxMobileLMSDataSet.VVTransactionStatus.ToInt(s)).ToList();

                lineFilter += " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, statusValues);
            }

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(lineFilter, null);

            List<string> lineCodes = new List<string>();

            foreach (var line in lines)
            {
                lineCodes.Add(line.Code);
            }

            // The sql parameter is limited to 1000, if there are more than 1000 items to delete, then the proper cleanup will need to be handled (for now sufficient to operate only with one page and 1000 items...)
            if (lineCodes.Count < 1)
                return;

            // All entries of the selected lines are loaded. This uses one IN clause whose size
            // grows with the number of lines.
            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCodes), null);

            // For production issues and receipts filtered per user, the entries that belong to other users
            // and their lines are excluded from the deletion...
            if (userId > 0 && (docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itIssueForProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPI", false, false)
                     || docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false)))
            {
                List<string> otherUsersLineCodes = new List<string>();
                List<MobileTransactionEntryRow> otherUsersEntries = new List<MobileTransactionEntryRow>();
                List<MobileTransactionLineRow> otherUsersLines = new List<MobileTransactionLineRow>();
                foreach (var entry in entries)
                {
                    if (entry.EmployeeID != userId)
                    {
                        otherUsersEntries.Add(entry);
                        otherUsersLineCodes.Add(entry.LineCode);
                    }
                }

                foreach (var entry in otherUsersEntries)
                {
                    entries.Rows.Remove(entry);
                }

                // AcceptChanges after Rows.Remove ensures that only the remaining rows are handed
                // to DeleteUserTable as the set to delete.
                entries.AcceptChanges();

                foreach (var line in lines)
                {
                    if (otherUsersLineCodes.Contains(line.Code))
                    {
                        otherUsersLines.Add(line);
                        otherUsersLineCodes.Remove(line.Code); // for reducing unnecessary check
                    }
                }

                foreach (var line in otherUsersLines)
                {
                    lines.Rows.Remove(line);
                }

                lines.AcceptChanges();
            }

            // Lines are deleted before entries. Both tables were already read, so the order does
            // not affect which rows go.
            myTransaction.DeleteUserTable(lines);
            myTransaction.DeleteUserTable(entries);
        }

        /// <summary>
        /// Mobile transactions_ delete heads lines and entries for head code.
        /// </summary>
        /// <remarks>
        /// This will be used when we perform post process on "Close Document"...
        /// </remarks>
        /// <param name="headCode"> The head code. </param>
        public virtual void MobileTransactions_DeleteHeadsLinesAndEntriesForHeadCode(string headCode)
        {
            // Heads are removed first and then their lines and entries by head code. A failure
            // partway can leave lines or entries whose head is gone.
            MobileTransactionHeadDataTable heads = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(BxCoreUtility.ClauseEQ((BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn), headCode), null);
            myTransaction.DeleteUserTable(heads);

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn, headCode), null);
            myTransaction.DeleteUserTable(lines);

            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.HeadCodeColumn, headCode), null);
            myTransaction.DeleteUserTable(entries);
        }

        public virtual decimal GetNumPerMsrForDocLine(int docEntry, int docLine, BxMobileLMSDataSet.VVDocumentTypeEnum docType)
        {
            int uomEntry;
            return GetNumPerMsrForDocLine(docEntry, docLine, docType, out uomEntry);
        }

        /// <summary>
        /// Gets num per msr for document line.
        /// </summary>
        /// <param name="docEntry"> The document entry. </param>
        /// <param name="docLine">  The document line. </param>
        /// <param name="docType">  Type of the document. </param>
        /// <param name="uomEntry"> The unit of measure entry of the line. </param>
        /// <returns>   Num per msr for document line. </returns>
        public virtual decimal GetNumPerMsrForDocLine(int docEntry, int docLine, BxMobileLMSDataSet.VVDocumentTypeEnum docType, out int uomEntry)
        {
            switch (docType)
            {
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder:
                    {
                        string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.PurchaseOrders_Lines.DocEntryColumn, docEntry);
                        filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.PurchaseOrders_Lines.LineNumColumn, docLine);
                        PurchaseOrders_LinesDataTable table = myTransaction.QueryDataTable<PurchaseOrders_LinesDataTable>(filter, null);
                        // This assumes the purchase order line exists, because table[0] throws on
                        // an empty result. Other document types report a factor of 1 and a null
                        // UoM entry.
                        uomEntry = table[0].UoMEntrySBO;
                        return table[0].ItemsPerUnitSBO;
                    }
                default:
                    uomEntry = BxCoreUtility.NULL_Int;
                    return 1;
            }
        }

        /// <summary>
        /// Transaction heads_ get lists grouped by card code.
        /// </summary>
        /// <param name="headCodes">    The head codes. </param>
        /// <returns>   Null if it fails, else a Dictionary&lt;string,List&lt;MobileTransactionHeadRow&gt;&gt; </returns>
        public virtual Dictionary<string, List<MobileTransactionHeadRow>> MobileTransactionHeads_GetListsGroupedByCardCode(List<string> headCodes)
        {
            Dictionary<string, List<MobileTransactionHeadRow>> headsByCardCode = new Dictionary<string, List<MobileTransactionHeadRow>>();
            // Only open heads with lines and entries are grouped. A head with a null card code is
            // grouped under the empty string.
            List<MobileTransactionHeadRow> headRows = MobileTransactionHeads_QueryForHeadCodes(headCodes, true, true, true, 0);

            if (headRows == null)
                return null;

            foreach (var headRow in headRows)
            {
                string cardCode = headRow.CardCode ?? string.Empty;
                // Partners are looked up one by one for each head, not in a single batch.
                BusinessPartnersRow partner = BxMobileLMSBOFactoryImpl.Me.GetBusinessPartners(myTransaction).GetByCardCode(cardCode);
                headRow.CardName = partner == null ? null : partner.CardNameSBO;
                if (!headsByCardCode.ContainsKey(cardCode))
                {
                    headsByCardCode.Add(cardCode, new List<MobileTransactionHeadRow>() { headRow });
                }
                else
                {
                    headsByCardCode[cardCode].Add(headRow);
                }
            }
            return headsByCardCode;
        }

        /// <summary>
        /// Queries the <see cref="MobileTransactionLineDataTable"/> for lines that belong to the provided head codes.
        /// </summary>
        /// <remarks>
        /// You can setup the desired query behaviour as follows:
        /// <list type="bullet">
        ///     <item>
        ///     <term>Open/Operational Lines Only</term>
        ///     <description>Setup <paramref name="onlyOpen"/> to true.</description> </item>
        ///     <item>
        ///     <term>Load entries</term>
        ///     <description>Setup <paramref name="loadEntries"/> to true, otherwise they will not be loaded.</description> </item>
        /// </list>
        /// </remarks>
        /// <param name="headCodes">    The head codes. </param>
        /// <param name="onlyOpen">     true to only open, false to load all (may be expensive). </param>
        /// <param name="loadEntries">  true to load the entries. </param>
        /// <returns>   A list of <see cref="MobileTransactionLineDataTable"/>. </returns>
        public virtual List<MobileTransactionLineRow> MobileTransactionLines_QueryForHeadCodes(List<string> headCodes, bool onlyOpen, bool loadEntries)
        {
            if (headCodes == null || headCodes.Count == 0)
                return new List<MobileTransactionLineRow>();

            string filter = BxCoreUtility.ClauseIN((BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn), headCodes);

            if (onlyOpen)
            {
                // Open here means pending or not prepared. Entries use
                // GetTransactionStateOpenListAsInt instead, which may differ.
                filter = filter + " AND (" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending))
                    + " OR " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + ")";
            }

            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn);
            MobileTransactionLineDataTable table = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(filter, codeColumn);

            // Proceed by eating the rows into a list - this lists are needed anyway whereas the data tables will need also some column data row transformation...
            List<MobileTransactionLineRow> lines = new List<MobileTransactionLineRow>();
            foreach (MobileTransactionLineRow line in table)
                lines.Add(line);

            MobileTransactionLines_FillTransientFields(lines);

            // The calling functions might get lines without entries - that is a quick mode...
            if (!loadEntries)
                return lines;


            var allLinesCodes = new List<string>();
            foreach (MobileTransactionLineRow line in lines)
            {
                if (allLinesCodes.Contains(line.Code))
                    continue;

                allLinesCodes.Add(line.Code);
            }

            List<MobileTransactionEntryRow> allEntryRows = MobileTransactionEntries_QueryForLineCodesAsList(allLinesCodes, onlyOpen);

            foreach (var line in lines)
            {
                // A null entry list from the query means no entries at all. Each line then has
                // Entries set to null and count 0, and not an empty list.
                line.Entries = allEntryRows == null ? null : (from e in allEntryRows where e.LineCode == line.Code select e).ToList();
                line.EntryCountTrans = line.Entries == null ? 0 : line.Entries.Count;
                line.TotalEntryQuantityTrans = Decimal.Zero;

                if (line.Entries == null)
                    continue;

                // 20110812, Indian related, detail line item data
                foreach (var entry in line.Entries)
                {
                    line.TotalEntryQuantityTrans += entry.Quantity;
                    // Entries carry the warehouses of their line, so the caller can show them
                    // without looking up the line.
                    entry.WHCodeTrans = line.WHCode;
                    entry.ToWHCodeTrans = line.ToWHCode;
                }
            }

            return lines;
        }

        /// <summary>
        /// Fills the <see cref="MobileTransactionLineRow"/> with content from <see cref="ItemsDataTable"/>.
        /// </summary>
        /// <remarks>
        /// If no item is found - will throw an exception - do not call this function if you don't know that the item exists...
        /// </remarks>
        /// <param name="lineRow">  The line row. </param>
        /// <param name="items">    [in,out] The items. </param>
        protected virtual void MobileTransactionLines_FillTransientFields(MobileTransactionLineRow lineRow, ItemsDataTable items)
        {
            // Throws when the item is missing from items, so every line item code must exist in
            // the item table.
            ItemsRow itemRow = items.FindByItemCode(lineRow.ItemCode);
            if (itemRow == null)
                throw new Exception(L.NoItemFoundForItemCodeFormat(lineRow.ItemCode));

            lineRow.ItemNameTrans = itemRow.ItemNameSBO;
            lineRow.ManageBatchNumbersTrans = itemRow.ManageBatchNumbersSBO;
            lineRow.ManageSerialNumbersTrans = itemRow.ManageSerialNumbersSBO;

            // Introduced for #37148
            if (lineRow.BaseDocEntry > 0 && lineRow.BaseDocType != BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
                lineRow.BaseDocNumberTrans = GetDocNumber(lineRow.BaseDocEntry, lineRow.BaseDocType, false);

        }

        /// <summary>
        /// Fills transient <see cref="MobileTransactionLineRow"/> fields.
        /// </summary>
        /// <param name="lines">    [in,out] The lines. </param>
        protected virtual void MobileTransactionLines_FillTransientFields(List<MobileTransactionLineRow> lines)
        {
            if (lines == null || lines.Count < 1)
                return;

            List<string> itemCodes = new List<string>();
            foreach (var line in lines)
            {
                if (!itemCodes.Contains(line.ItemCode))
                    itemCodes.Add(line.ItemCode);
            }

            ItemsDataTable items = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction).QueryByItemCodes(itemCodes);

            foreach (var lineRow in lines)
            {
                MobileTransactionLines_FillTransientFields(lineRow, items);
            }
        }

        /// <summary>
        /// Fills transient <see cref="MobileTransactionLineRow"/> fields.
        /// </summary>
        /// <remarks>
        /// Assumes that the item always exits and that the item name is a correct column in the query!
        /// </remarks>
        /// <param name="lines">    [in,out] The lines. </param>
        /// <seealso cref="DmQSDelivery.GetMobileTransactionLines_InCurrentDocumentLinesFilter"/>
        protected virtual void MobileTransactionLines_FillTransientFields(MobileTransactionLineDataTable lines)
        {
            if (lines == null || lines.Count < 1)
                return;

            List<string> itemCodes = new List<string>();
            foreach (var line in lines)
            {
                if (!itemCodes.Contains(line.ItemCode))
                    itemCodes.Add(line.ItemCode);
            }

            ItemsDataTable items = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction).QueryByItemCodes(itemCodes);

            foreach (var lineRow in lines)
            {
                MobileTransactionLines_FillTransientFields(lineRow, items);
            }
        }

        /// <summary>
        /// Gets document direction (or <see cref="MobileTransactionParameters"/> direction).
        /// </summary>
        /// <remarks>
        /// This static function returns the basic document direction - required for conversion to
        /// mobile transaction parameters and lines in the <see cref="MobileTransactionManagerImpl"/> class...
        /// </remarks>
        /// <param name="docType">  Type of the document. </param>
        /// <returns>   The document direction. </returns>
        private DocumentDirectionEnum GetDocDirection(BxMobileLMSDataSet.VVDocumentTypeEnum docType)
        {
            // Purchase and sales types are grouped by trade direction. Anything else, including
            // transfers and production, is None.
            switch (docType)
            {
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPInvoice:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPCreditNote:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceiptPO:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReturnPO:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPCorrectionInvoice:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPCorrectionInvoiceReversal:
                    return DocumentDirectionEnum.Purchase;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itARInvoice:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itDeliveryNote:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itReturns:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itSalesQuotation:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itARCorrectionInvoice:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itARCorrectionInvoiceReversal:
                    return DocumentDirectionEnum.Sales;
                default:
                    return DocumentDirectionEnum.None;
            }
        }

        /// <summary>
        /// Mobile transaction entries_ query for line code.
        /// </summary>
        /// <param name="lineCode"> The line code. </param>
        /// <param name="onlyOpen"> true to only open. </param>
        /// <returns>   A MobileTransactionEntryDataTable. </returns>
        public virtual MobileTransactionEntryDataTable MobileTransactionEntries_QueryForLineCode(string lineCode, bool onlyOpen)
        {
            return MobileTransactionEntries_QueryForLineCodes(new List<string>() { lineCode }, onlyOpen);
        }

        /// <summary>
        /// Mobile transaction entries_ query for line codes.
        /// </summary>
        /// <param name="lineCodes">    The line codes. </param>
        /// <param name="onlyOpen">     true to only open. </param>
        /// <returns>   A MobileTransactionEntryDataTable. </returns>
        public virtual MobileTransactionEntryDataTable MobileTransactionEntries_QueryForLineCodes(List<string> lineCodes, bool onlyOpen)
        {
            if (lineCodes == null || lineCodes.Count == 0)
                return BxMobileLMSDataSet.Me.NewMobileTransactionEntryDataTable();

            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCodes);

            if (onlyOpen)
            {
                // Entries use the shared open-state list, unlike the pending or not-prepared pair
                // used for lines.
                filter = filter + " AND " + BxCoreUtility.ClauseIN((BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn), BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            }

            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn);
            MobileTransactionEntryDataTable table = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(filter, codeColumn);

            MobileTransactionEntries_FillTransientFields(table);

            return table;
        }

        /// <summary>
        /// Mobile transaction entries_ query for line code as list.
        /// </summary>
        /// <param name="lineCode"> The line code. </param>
        /// <param name="onlyOpen"> true to only open. </param>
        /// <returns>   null if it fails, else a List&lt;MobileTransactionEntryRow&gt;. </returns>
        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_QueryForLineCodeAsList(string lineCode, bool onlyOpen)
        {
            return MobileTransactionEntries_QueryForLineCodesAsList(new List<string>() { lineCode }, onlyOpen);
        }

        /// <summary>
        /// Mobile transaction entries_ query for line codes as list.
        /// </summary>
        /// <param name="lineCodes">    The line codes. </param>
        /// <param name="onlyOpen">     true to only open. </param>
        /// <returns>   null if it fails, else a List&lt;MobileTransactionEntryRow&gt;. </returns>
        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_QueryForLineCodesAsList(List<string> lineCodes, bool onlyOpen)
        {
            MobileTransactionEntryDataTable table = MobileTransactionEntries_QueryForLineCodes(lineCodes, onlyOpen);

            // An empty result returns null rather than an empty list, and callers must check for
            // that.
            if (table.Count < 1)
                return null;

            List<MobileTransactionEntryRow> rows = new List<MobileTransactionEntryRow>();

            foreach (MobileTransactionEntryRow entryRow in table)
            {
                rows.Add(entryRow);
            }

            return rows;
        }

        // 20120927 - Inserted from MFMFactory (MobileTransactionEntries_FillTransientFields functions in both MFM and QS were the same)
        /// <summary>
        /// Fills mobile transaction entry row transient fields with item data (row is mutated).
        /// </summary>
        /// <param name="entryRow"> [in,out] The entry row. </param>
        /// <param name="items">    [in,out] The items. </param>
        protected virtual void MobileTransactionEntries_FillTransientFields(MobileTransactionEntryRow entryRow, ItemsDataTable items)
        {
            BxMobileLMSDataSet.ItemsRow itemRow = items.FindByItemCode(entryRow.ItemCode);
            if (itemRow == null)
                throw new Exception(L.NoItemFoundForItemCodeFormat(entryRow.ItemCode));

            entryRow.ItemNameTrans = itemRow.ItemNameSBO;
            entryRow.ManageBatchNumbersTrans = itemRow.ManageBatchNumbersSBO;
            entryRow.ManageSerialNumbersTrans = itemRow.ManageSerialNumbersSBO;
        }

        // 20120927 - Inserted from MFMFactory (MobileTransactionEntries_FillTransientFields functions in both MFM and QS were the same)
        /// <summary>
        /// Fills mobile transaction entries transient fields with item data (its column data row content is mutated).
        /// </summary>
        /// <param name="entries">  [in,out] The entries. </param>
        protected virtual void MobileTransactionEntries_FillTransientFields(MobileTransactionEntryDataTable entries)
        {
            // An empty table still runs the item query, with an empty code list.
            if (entries == null)
                return;

            List<string> itemCodes = new List<string>();
            foreach (var entry in entries)
            {
                if (!itemCodes.Contains(entry.ItemCode))
                    itemCodes.Add(entry.ItemCode);
            }

            ItemsDataTable items = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction).QueryByItemCodes(itemCodes);

            foreach (var entryRow in entries)
            {
                MobileTransactionEntries_FillTransientFields(entryRow, items);
            }
        }

        /// <summary>
        /// Mobile transactions_ set a <see cref="MobileTransactionHeadDataTable"/>, its children and the children's grandchildren to a specified status.
        /// </summary>
        /// <param name="headCode">             The head code. </param>
        /// <param name="toTransactionStatus">  Status of to transaction. </param>
        public virtual void MobileTransactions_SetHeadAndChildrenToStatus(string headCode, BxMobileLMSDataSet.VVTransactionStatusEnum toTransactionStatus)
        {
            MobileTransactions_SetHeadAndChildrenToStatus(new List<string>() { headCode }, toTransactionStatus);
        }

        /// <summary>
        /// Mobile transactions_ set head and children to status. 
        /// </summary>
        /// <param name="headRows">             The head rows. </param>
        /// <param name="toTransactionStatus">  Status of to transaction. </param>
        public virtual void MobileTransactions_SetHeadAndChildrenToStatus(List<MobileTransactionHeadRow> headRows, BxMobileLMSDataSet.VVTransactionStatusEnum toTransactionStatus)
        {
            List<string> headCodes = new List<string>();
            foreach (var headRow in headRows)
                if (!headCodes.Contains(headRow.Code))
                    headCodes.Add(headRow.Code);

            MobileTransactions_SetHeadAndChildrenToStatus(headCodes, toTransactionStatus);
        }

        public virtual void MobileTransactions_SetHeadAndChildrenToStatus(List<string> headCodes, BxMobileLMSDataSet.VVTransactionStatusEnum toTransactionStatus)
        {
            if (headCodes == null || headCodes.Count == 0)
                return;

            // Entries, then lines, then the head are updated, each with its own statement. If a
            // step fails, children may already carry the new status.
            string updateSql = "UPDATE " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionEntry) + " SET "
                + BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(toTransactionStatus))
                + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.HeadCodeColumn, headCodes);
            // Cancelling only touches rows that are still not prepared or pending. Rows in other
            // states keep their status.
            if (toTransactionStatus == BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled)
            {
                updateSql = updateSql + " AND (" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + " OR "
                         + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending)) + ")";
            }
            using (myTransaction.GetRecordset(updateSql))
            {
                // <- do nothing
            }

            updateSql = "UPDATE " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + " SET "
                + BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(toTransactionStatus))
                + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn, headCodes);
            if (toTransactionStatus == BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled)
            {
                updateSql = updateSql + " AND (" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + " OR "
                         + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending)) + ")";
            }
            using (myTransaction.GetRecordset(updateSql))
            {
                // <- do nothing
            }

            updateSql = "UPDATE " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + " SET "
                + BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(toTransactionStatus))
                + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);
            if (toTransactionStatus == BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled)
            {
                updateSql = updateSql + " AND (" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + " OR "
                           + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending)) + ")";
            }
            using (myTransaction.GetRecordset(updateSql))
            {
                // <- do nothing
            }
        }

        /// <summary>
        /// Sets a document number on the head described by <paramref name="headCode"/>...
        /// </summary>
        /// <param name="headCode">     The head code. </param>
        /// <param name="docEntry">     The document entry. </param>
        /// <param name="docType">      Type of the document. </param>
        /// <param name="isDraft">      true if this is a draft document. </param>
        public virtual void SetDocumentToHeads(string headCode, int docEntry, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool isDraft)
        {
            SetDocumentToHeads(new List<string>() { headCode }, docEntry, docType, isDraft);
        }

        public virtual void SetDocumentToHeads(List<MobileTransactionHeadRow> headRows, int docEntry, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool isDraft)
        {
            List<string> headCodes = new List<string>();
            foreach (var headRow in headRows)
                if (!headCodes.Contains(headRow.Code))
                    headCodes.Add(headRow.Code);

            SetDocumentToHeads(headCodes, docEntry, docType, isDraft);
        }

        public virtual void SetDocumentToHeads(List<string> headCodes, int docEntry, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool isDraft)
        {
            // The document number is resolved once and written to every head in the list.
            int docNumber = GetDocNumber(docEntry, docType, isDraft);
            DateTime now = DateTime.Now;
            string changeStr = BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.DocEntryColumn, docEntry) + ", " +
                 BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.DocNumberColumn, docNumber) + ", " +
                 BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(docType)) + ", " +
                 BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingDateColumn, now) + ", " +
                 BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.IsDraftColumn, isDraft) + ", " +
                 BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingTimeColumn, new BxTime(now.Hour, now.Minute));

            UpdateMobileTransactionHeads(headCodes, changeStr);
        }

        /// <summary>
        /// Sets errors to heads.
        /// </summary>
        /// <param name="headCode">         The head code. </param>
        /// <param name="errorMessage">     Message describing the error. </param>
        public virtual void SetErrorToHeads(string headCode, string errorMessage)
        {
            SetErrorToHeads(new List<string>() { headCode }, errorMessage);
        }

        public virtual void SetErrorToHeads(List<MobileTransactionHeadRow> headRows, string errorMessage)
        {
            List<string> headCodes = new List<string>();
            foreach (var headRow in headRows)
                if (!headCodes.Contains(headRow.Code))
                    headCodes.Add(headRow.Code);

            SetErrorToHeads(headCodes, errorMessage);
        }

        public virtual void SetErrorToHeads(List<string> headCodes, string errorMessage)
        {
            DateTime now = DateTime.Now;
            string changeStr;
            // An empty message clears the error but keeps the retry count. The count therefore
            // totals every failure seen so far.
            if (BxCoreUtility.IsEmpty(errorMessage))
            {
                changeStr = BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingErrorMessageColumn, null) + ", " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingHasErrorColumn, false) + ", " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingDateColumn, now) + ", " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingTimeColumn, new BxTime(now.Hour, now.Minute));

            }
            else
            {
                changeStr = BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingErrorMessageColumn, errorMessage) + ", " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingHasErrorColumn, true) + ", " +
                     BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingRetryCountColumn) + " = "
                     + "(CASE WHEN " + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingRetryCountColumn) + " IS NULL OR " + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingRetryCountColumn) + " <= 0 THEN 1"
                     + " ELSE " + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingRetryCountColumn) + " + 1 END), " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingDateColumn, now) + ", " +
                     BxCoreUtility.ClauseEQForUpdate(BxMobileLMSDataSet.Me.MobileTransactionHead.ProcessingTimeColumn, new BxTime(now.Hour, now.Minute));
            }

            UpdateMobileTransactionHeads(headCodes, changeStr);
        }

        /// <summary>
        /// Updates the <see cref="MobileTransactionHeadDataTable"/> rows described by <paramref name="headCodes"/> - using
        /// <paramref name="setClause"/> for data update.
        /// </summary>
        /// <param name="headCodes">The head codes.</param>
        /// <param name="setClause">Method definition should be something like: "Column1 = 'A', Column3 = 1.5".</param>
        private void UpdateMobileTransactionHeads(List<string> headCodes, string setClause)
        {
            // Without head codes no UPDATE is sent. An empty IN list is not valid SQL.
            if (headCodes == null || headCodes.Count == 0)
                return;

            string updateSql = "UPDATE " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead)
                 + " SET " + setClause
                 + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);
            using (myTransaction.GetRecordset(updateSql))
            {
                // <- do nothing
            }
        }

        // ------------------------- 20120926 - Inserted from MFMFactoryImpl_MobileTransactions.cs - Additional Queries --------------------------

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForProductionOrder(int baseDocEntry, int docType, bool onlyOpen, bool isDraft, bool forByProducts, int userId)
        {
            // Only receipts from production use the split on the sign of the base line. The other
            // production documents go through the general lookup with no batch markers.
            if (BxMobileLMSDataSet.VVDocumentType.ToEnum(docType) == BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction)
            {
                return MobileTransactionHead_GetHeadCodeForReceiptFromProd(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder, BxMobileLMSDataSet.VVDocumentType.ToEnum(docType), onlyOpen, isDraft, forByProducts, userId);

            }
            else
                return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder, BxMobileLMSDataSet.VVDocumentType.ToEnum(docType), onlyOpen, isDraft, false, false, userId);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForPurchaseOrder(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None, onlyOpen, isDraft, false, false, 0);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForAPReserveInvoice(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.itAPInvoice, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None, onlyOpen, isDraft, false, false, 0);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForSalesOrder(int baseDocEntry, int docType, bool onlyOpen, bool isDraft, bool forSOBatchTransfer, bool forBatchDelivery)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder, BxMobileLMSDataSet.VVDocumentType.ToEnum(docType), onlyOpen, isDraft, forSOBatchTransfer, forBatchDelivery, 0);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForARReserveInvoice(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.itARInvoice, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None, onlyOpen, isDraft, false, false, 0);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForSalesReturn(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            // This passes itDeliveryNote as the base type and itReturns as the document type.
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.itDeliveryNote, BxMobileLMSDataSet.VVDocumentTypeEnum.itReturns, onlyOpen, isDraft, false, false, 0);
        }

        /// <summary>
        /// Queries the Head Codes for the specified criteria, not to be directly called, for internal use per document type only
        /// </summary>
        public virtual string MobileTransactionHead_GetHeadCodeForCreditNote(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.itARInvoice, BxMobileLMSDataSet.VVDocumentTypeEnum.itARCreditMemo, onlyOpen, isDraft, false, false, 0);
        }

        /// <summary>
        /// Yields the mobile transaction headers related to the document type
        /// </summary>
        public virtual List<MobileTransactionHeadRow> MobileTransactionHeads_GetAllHeadsWithLinesAndEntriesForDocType(BxMobileLMSDataSet.VVDocumentTypeEnum baseDocType, BxMobileLMSDataSet.VVDocumentTypeEnum docType)
        { 
            List<string> headCodes = new List<string>();

            // Open here means pending or not prepared lines. Null is returned when there are no
            // lines or heads, never an empty list.
            string lineFilter = "(" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending))
            + " OR " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + " )  AND "
                    + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(docType))
                    + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(baseDocType));
       
            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn);
            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(lineFilter, codeColumn);

            if (lines.Count < 1)
                return null;


            foreach (MobileTransactionLineRow line in lines)
                if (!headCodes.Contains(line.HeadCode))
                    headCodes.Add(line.HeadCode);

            List<MobileTransactionHeadRow> mobileHeadRows = new List<MobileTransactionHeadRow>();

            // Time to build new filters
            lineFilter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);
            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn);
            MobileTransactionHeadDataTable headRows = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(lineFilter, codeColumn);
            if (headRows.Count > 0)
            {
                foreach (MobileTransactionHeadRow headRow in headRows)
                {
                    // Count lines 
                    headRow.LineCountTrans = 0;

                    // LineCountTrans counts only the open lines of the requested types, not every
                    // line of the head.
                    foreach (MobileTransactionLineRow line in lines)
                        if (line.HeadCode == headRow.Code)
                            headRow.LineCountTrans++;
                   
                    mobileHeadRows.Add(headRow);
                }
            }
            else
                return null;

            return mobileHeadRows;
        }

        /// <summary>
        /// Transaction head get for head code.
        /// </summary>
        /// <remarks>
        /// This function searches for head code and returns a head row with lines and entries...
        /// </remarks>
        /// <param name="headCode"> The head code. </param>
        /// <param name="onlyOpen"> true to only open. </param>
        /// <param name="loadLines">    true to load lines</param>
        /// <param name="loadEntries">  true to load entries as well</param>
        /// <returns>   A MobileTransactionHeadRow. </returns>
        public virtual MobileTransactionHeadRow MobileTransactionHeads_GetForHeadCode(string headCode, bool onlyOpen, bool loadLines, bool loadEntries)
        {
            List<MobileTransactionHeadRow> rows = MobileTransactionHeads_QueryForHeadCodes(new List<string>() { headCode }, onlyOpen, loadLines, loadEntries, 0);
            if (rows == null || rows.Count < 1)
                return null;

            // The transient fields were already filled inside the query when loadLines is true,
            // and they are filled again here regardless of loadLines.
            MobileTransactionHeads_FillTransientFields(rows, onlyOpen, loadEntries);

            return rows[0];
        }

        /// <summary>
        /// Queries the codes of the draft <see cref="MobileTransactionHeadDataTable"/> rows among <paramref name="headCodes"/>.
        /// </summary>
        /// <param name="headCodes">   The head codes. </param>
        /// <returns>   The codes of the draft heads. </returns>
        public virtual List<string> MobileTransactionHeads_QueryDraftsForHeadCodes(List<string> headCodes)
        {

            if (headCodes == null || headCodes.Count == 0)
                return new List<string>();

            // Build filter string that goes to the <paramref name="headWhereClause"/> - for lines we don't need to sue the whereclauses, we can use the header information only...
            string headFilter = BxCoreUtility.ClauseIN((BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn), headCodes) + " AND " + BxCoreUtility.ClauseEQ((BxMobileLMSDataSet.Me.MobileTransactionHead.IsDraftColumn), "Y");

            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            // We select only the header codes - we do not need other information...
            string sql = string.Format("SELECT {0}", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn))
                + string.Format(" FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead))
                + string.Format(" WHERE {0}", headFilter);

            List<string> returnCodes = new List<string>();

            using (TxISQLRecordset rs = myTransaction.GetRecordset(sql))
            {
                while (!rs.EoF)
                {
                    returnCodes.Add(rs.GetFieldString(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn.ColumnName));

                    rs.MoveNext();
                }
            }

            return returnCodes;
        }

        // 20120926 - Inserted from MFMFactoryImpl (two functions: MobileTransactionHeads_QueryForHeadCodesAsList and MobileTransactionHeads_QueryByCardCodeAsList)
        /// <summary>
        /// Queries the <see cref="MobileTransactionHeadDataTable"/>, <see cref="MobileTransactionLineDataTable"/> for headers that belong to the provided head codes.
        /// </summary>
        /// <remarks>
        /// You can setup the desired query behaviour as follows:
        /// <list type="bullet">
        ///     <item>
        ///     <term>Open/Operational Lines Only</term>
        ///     <description>Setup <paramref name="onlyOpen"/> to true.</description> </item>
        ///     <item>
        ///     <term>Load Lines</term>
        ///     <description>Setup <paramref name="loadLines"/> to true, otherwise they will not be loaded.</description> </item>
        ///     <item>
        ///     <term>Load Entries</term>
        ///     <description>Setup <paramref name="loadEntries"/> to true, otherwise they will not be loaded (parameter should be identified and set to true only for single page mode).</description> </item>
        /// </list>
        /// </remarks>
        /// <param name="headCodes">    The head codes. </param>
        /// <param name="onlyOpen">     true to only open. </param>
        /// <param name="loadLines">    true to load lines. </param>
        /// <param name="loadEntries">  true to load entries. </param>
        /// <param name="userId">       Identifier of the employee, 0 for all. </param>
        /// <returns>   A list of <see cref="MobileTransactionHeadDataTable"/>. </returns>
        public virtual List<MobileTransactionHeadRow> MobileTransactionHeads_QueryForHeadCodes(List<string> headCodes, bool onlyOpen, bool loadLines, bool loadEntries, int userId = 0)
        {
            if (headCodes == null || headCodes.Count == 0)
                return new List<MobileTransactionHeadRow>();

            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);

            if (onlyOpen)
            {
                filter = filter + " AND (" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsPending))
                    + " OR " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.TransactionStatusColumn, BxMobileLMSDataSet.VVTransactionStatus.ToInt(BxMobileLMSDataSet.VVTransactionStatusEnum.tsNotPrepared)) + ")";
            }
            // Add additional filter parameter to ask for obtain transactions for specified employee when confugration key is set.
            if (userId > 0)
            {
                filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.EmployeeIDColumn, userId);
            }
            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn);
            MobileTransactionHeadDataTable heads = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, codeColumn);

            List<MobileTransactionHeadRow> rows = new List<MobileTransactionHeadRow>();
            foreach (MobileTransactionHeadRow headRow in heads)
                rows.Add(headRow);

            if (!loadLines)
                return rows;

            MobileTransactionHeads_FillTransientFields(rows, onlyOpen, loadEntries);

            return rows;
        }

        /// <summary>
        /// Transaction heads_ query for head code as list.
        /// </summary>
        /// <param name="headCode"> The head code. </param>
        /// <param name="onlyOpen"> true to only open. </param>
        /// <param name="loadLines">    true to load lines.</param>
        /// <param name="loadEntries">  true to load entries.</param>
        /// <returns>   An List&lt;MobileTransactionHeadRow&gt; containing code and name name. </returns>
        public virtual List<MobileTransactionHeadRow> MobileTransactionHeads_QueryForHeadCodeAsList(string headCode, bool onlyOpen, bool loadLines, bool loadEntries)
        {
            return MobileTransactionHeads_QueryForHeadCodes(new List<string>() { headCode }, onlyOpen, loadLines, loadEntries, 0);
        }

        /// <summary>
        /// Navigates over tables - gets next data row for a mobile transaction head.
        /// </summary>
        /// <remarks>
        /// This function searches for the next code in mobile transaction head based on row type and pk value - used for navigating
        /// though head codes...
        /// </remarks>
        /// <param name="type">         The type.</param>
        /// <param name="pkValue">      The pk value.</param>
        /// <param name="resultType">   The result type.</param>
        /// <returns>   Code of the next mobile transaction head row</returns>
        public virtual string MobileTransactionHeads_Navigate(BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
        {
            string filter = null;
            int length = BxCoreUtility.GetDataColumnMaxLength(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn);
            // We provide codes column with padding 0 on the left - there were issues with converting FifthItem to a int64 value...
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn);

            switch (type)
            {
                case BxNavigationType.First:
                    break;
                case BxNavigationType.Next:
                    // Codes are compared zero-padded to the column length, so that "10" sorts
                    // after "9". pkValue must be a string, because the cast throws otherwise.
                    filter = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn) + " > " + BxCoreUtility.StringToSQLStringWithLeadingZeros((string)pkValue, length);
                    break;
                case BxNavigationType.Previous:
                    filter = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn) + " < " + BxCoreUtility.StringToSQLStringWithLeadingZeros((string)pkValue, length);
                    codeColumn += " DESC";
                    break;
                case BxNavigationType.Last:
                    codeColumn += " DESC";
                    break;
            }

            // Only one row is fetched. With Next or Previous the filter and sort order make that
            // row the neighbour.
            MobileTransactionHeadDataTable rows = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, codeColumn, 1);

            // Past either end the search wraps: Next returns the first row and reports
            // FirstRecord. Every other case returns the last row by this sort and reports
            // LastRecord.
            if (rows == null || rows.Count == 0)
            {
                filter = null;

                // With filter cleared, a Previous query keeps its DESC sort and so yields the last
                // code, and a Next query yields the first.
                rows = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(filter, codeColumn, 1);

                resultType = type == BxNavigationType.Next ? BxNavigationResultType.FirstRecord : BxNavigationResultType.LastRecord;
            }
            else
            {
                resultType = BxNavigationResultType.Ok;
            }

            return rows.Count > 0 ? rows[0].Code : null;
        }

        private decimal CalculateNumPerMsr(int uomGroupAbsEntry, int uomAbsEntry)
        {
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.UoMGroupDetail.UoMGroupAbsEntrySBOColumn, uomGroupAbsEntry);

            filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.UoMGroupDetail.UoMAbsEntrySBOColumn, uomAbsEntry);

            UoMGroupDetailDataTable table = myTransaction.QueryDataTable<UoMGroupDetailDataTable>(filter, null);

            // This gives base units per alternative unit. For example, base 12 and alternative 1
            // give 12. It throws when the row is missing or when the alternative quantity is 0.
            return table[0].BaseQuantitySBO / table[0].AlternativeQuantitySBO;
        }

        /// <summary>
        /// Mobile transactions_ delete for line code.
        /// </summary>
        /// <remarks>
        /// This function will delete a mobile transaction line and mobile transaction entries for the specified line code.
        /// </remarks>
        /// <param name="lineCode"> The line code. </param>
        /// <seealso cref="EventHandler_MobileTransactions.MobileTransactions_DeleteThisButtonEvent"/>
        public virtual void MobileTransactions_DeleteForLineCode(string lineCode)
        {
            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(BxCoreUtility.ClauseEQ((BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn), lineCode), null);
            myTransaction.DeleteUserTable(lines);

            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCode), null);
            myTransaction.DeleteUserTable(entries);
        }

        public virtual List<MobileTransactionLineRow> MobileTransactionLines_GetPreparedOrPendingForDocuments(List<int> baseDocEntries, int baseDocType)
        {
            if (baseDocEntries == null || baseDocEntries.Count == 0)
                return null;

            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntries)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, baseDocType)
                + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());

            return MobileTransactionLines_GetForLineFilter(filter);
        }

        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetPreparedOrPendingForDocHead(string headCode)
        {
            return MobileTransactionEntries_GetForHeadFilter(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCode));
        }

        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForDocLine(int baseDocEntry, int baseLineNumber, int baseDocType, int docType, bool isBatch, bool isSerial, bool onlyOpen, int userId)
        {
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntry) + 
                (baseLineNumber >= 0 || baseLineNumber == BxMobileLMSTransientDocTypes.DraftBatchTransfer ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, baseLineNumber) : "") +
                " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, baseDocType)
                + (docType != BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None) ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocTypeColumn, docType)
                : ""); 

            // For production receipts the base line sign separates the two kinds of receipt lines.
            // A line of zero or more matches any line above -1, and a negative line matches
            // negative or null lines.
            if(docType == BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction)){
                if (baseLineNumber >= 0)
                     filter += " AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, -1);
                else
                     filter += " AND (" + BxCoreUtility.ClauseLT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, 0) + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")";    
            }
            // The Items columns are available because MobileTransactionEntries_GetForLineFilter
            // joins Items into the line query.
            if (isBatch)
                filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ManageBatchNumbersSBOColumn, true);
            else if (isSerial)
                filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ManageSerialNumbersSBOColumn, true);
            else
                filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ManageBatchNumbersSBOColumn, false) + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ManageSerialNumbersSBOColumn, false);

            string entryFilter = null;
            // The per-employee entry filter applies only for production issues and receipts when
            // flag BXTSFPI or BXTSFPR is on.
            if (userId > 0)
            {
                if (docType == BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.itIssueForProduction) && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPI", false, false)
                     || docType == BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction) && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false))
                {
                    entryFilter = " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.EmployeeIDColumn, userId);
                }
            }
            return MobileTransactionEntries_GetForLineFilter(filter, onlyOpen, entryFilter);
        }

        /// <summary>
        /// Builds one OR group with one clause per (base entry, base line) tuple and returns the
        /// open or all entries of the matching lines, grouped under the key
        /// "BaseDocEntry*BaseDocLine". For example, base entry 120 and base line 3 give the key
        /// "120*3". An empty tuple list returns an empty dictionary without querying.
        /// </summary>
        public virtual BxDictionary<string, List<MobileTransactionEntryRow>> MobileTransactionEntries_GetForBaseEntriesAndBaseLines(List<Tuple<int, int>> baseDocEntriesAndBaseLines, int baseDocType, int docType, bool onlyOpen)
        {
            if (baseDocEntriesAndBaseLines.Count < 1)
                return new BxDictionary<string, List<MobileTransactionEntryRow>>();

            StringBuilder sb = new StringBuilder("(");

            List<int> baseDocEntries = baseDocEntriesAndBaseLines.Select(t => t.Item1).Distinct().ToList();
            // When every tuple shares one base entry, that entry is written once and only the base
            // lines are ORed. This keeps the filter shorter for the common single-document case.
            if (baseDocEntries.Count == 1)
            {
                sb.Append("(" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntries[0]) + ") AND (");
                foreach (Tuple<int, int> t in baseDocEntriesAndBaseLines)
                {
                    sb.Append("(");
                    // A negative base line other than the draft batch transfer marker adds no
                    // condition here. For a single tuple like that, the group is "()", unless the
                    // receipt-from-production branch below fills it.
                    sb.Append((t.Item2 >= 0 || t.Item2 == BxMobileLMSTransientDocTypes.DraftBatchTransfer) ? BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, t.Item2) : string.Empty);
                    if (docType == BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction))
                    {
                        // For receipts from production, a base line of zero or more selects any
                        // line with a base line above -1. A negative base line selects lines with
                        // a negative or null base line. This mirrors the split used by
                        // MobileTransactionHead_GetHeadCodeForReceiptFromProd.
                        if (t.Item2 >= 0)
                            sb.Append(" AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, -1));
                        else
                            sb.Append("(" + BxCoreUtility.ClauseLT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, 0) + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")");
                    }
                    sb.Append(") OR ");
                }
                // Inserts the closing bracket of the base-line group before the trailing " OR ".
                // The Substring below then cuts those last four characters, and the bracket stays.
                sb.Insert(sb.Length - 4, ")");
            }
            else
            {
                foreach (Tuple<int, int> t in baseDocEntriesAndBaseLines)
                {
                    sb.Append("(" + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, t.Item1) + ((t.Item2 >= 0 || t.Item2 == BxMobileLMSTransientDocTypes.DraftBatchTransfer) ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, t.Item2) : string.Empty));
                    if (docType == BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction))
                    {
                        if (t.Item2 >= 0)
                            sb.Append(" AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, -1));
                        else
                            sb.Append(" AND (" + BxCoreUtility.ClauseLT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, 0) + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")");
                    }
                    sb.Append(") OR ");
                }
            }
            string filter = sb.ToString();
            // Drops the last " OR " appended by either loop. The length check leaves a bare "("
            // untouched, though that cannot happen here because the empty list returned early.
            if (filter.Length > 4)
                filter = filter.Substring(0, filter.Length - 4);

            // The ")" closes the "(" that the StringBuilder was created with, so the whole tuple
            // group is ANDed as one unit with the base type and document type conditions.
            filter = filter + ") AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, baseDocType)
                + (docType != BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None) ? " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocTypeColumn, docType)
                : string.Empty);   

            List<MobileTransactionEntryRow> entries = MobileTransactionEntries_GetForLineFilter(filter, onlyOpen, null);
            if (entries.Count < 1)
                return new BxDictionary<string, List<MobileTransactionEntryRow>>();

            List<string> lineCodes = new List<string>();
            foreach (MobileTransactionEntryRow entry in entries)
            {
                if (!lineCodes.Contains(entry.LineCode))
                    lineCodes.Add(entry.LineCode);
            }

            List<MobileTransactionLineRow> lines = MobileTransactionLines_GetForLineFilter(BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, lineCodes));

            BxDictionary<string, List<MobileTransactionEntryRow>> linesEntriesByBaseEntryAndBaseLine = new BxDictionary<string, List<MobileTransactionEntryRow>>();
            foreach (MobileTransactionEntryRow entry in entries)
            {
                // Single throws unless exactly one line matches. Each entry's line was fetched by
                // code just above, so the match exists unless a row is removed in between.
                MobileTransactionLineRow line = lines.Single(l => l.Code == entry.LineCode);
                // The key joins base entry and base line with "*", so callers must build the same
                // format to look up a result.
                string key = line.BaseDocEntry + "*" + line.BaseDocLine;
                if (!linesEntriesByBaseEntryAndBaseLine.ContainsKey(key))
                    linesEntriesByBaseEntryAndBaseLine.Add(key, new List<MobileTransactionEntryRow>() { entry });
                else
                    linesEntriesByBaseEntryAndBaseLine[key].Add(entry);
            }

            return linesEntriesByBaseEntryAndBaseLine;
        }

        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForDocLine(string lineCode, bool onlyOpen)
        {
            return MobileTransactionEntries_GetForLineFilter(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, lineCode), onlyOpen);
        }

        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForLineCodes(List<string> lineCodes, bool onlyOpen)
        {
            // The full SELECT is passed in, not just a filter. A null return means no entries at
            // all.
            string sql = "SELECT * FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionEntry)
                + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCodes );

            if (onlyOpen)
            {
                sql = sql + " AND " + BxCoreUtility.ClauseIN((BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn), BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            }

            MobileTransactionEntryDataTable rows = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(sql);

            if (rows == null || rows.Count < 1)
                return null;

            List<MobileTransactionEntryRow> entries = new List<MobileTransactionEntryRow>();
            foreach (var entryRow in rows)
                entries.Add(entryRow);

            return entries;
        }

        public virtual MobileTransactionHeadRow MobileTransactionHead_GetForEntry(string entryCode)
        {
            // Walks from the entry through its line to the head. Null is returned when the entry
            // or a link is missing.
            string sql = "SELECT " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + ".* FROM "
                 + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + " INNER JOIN "
                 + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + " ON "
                 + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn) + " INNER JOIN "
                 + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionEntry) + " ON "
                 + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn) + " WHERE "
                 + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn, entryCode);

            MobileTransactionHeadDataTable heads = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(sql);

            return heads.Count < 1 ? null : heads[0];

        }

        /// <summary>
        /// Returns null when the head has no lines or no open entries. This differs from
        /// MobileTransactionEntries_GetForLineFilter, which returns an empty list.
        /// </summary>
        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForHeadFilter(string headFilter)
        {
            // No cache for mobile transactions.
            // 20110103, Added SQLColumn to get item manage batch/serial numbers in one query.
            string sql = "SELECT " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + ".*, "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageBatchNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageBatchNumbersTransColumn.ColumnName + ", "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageSerialNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageSerialNumbersTransColumn.ColumnName
                + " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine)
                + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.Items) + " ON "
                + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ItemCodeSBOColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.ItemCodeColumn)
                + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + " ON "
                + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn)
                + " WHERE " + headFilter + " ORDER BY " + BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn);

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(sql);

            List<MobileTransactionLineRow> rowLines = new List<MobileTransactionLineRow>();

            foreach (MobileTransactionLineRow line in lines)
                rowLines.Add(line);

            // Make sure mobile transaction lines have transient columns.
            MobileTransactionLines_FillTransientFields(rowLines);

            List<string> lineCodes = new List<string>();
            BxDictionary<string, MobileTransactionLineRow> lineDic = new BxDictionary<string, MobileTransactionLineRow>();

            if (rowLines.Count > 0)
            {
                foreach (MobileTransactionLineRow row in rowLines)
                {
                    lineCodes.Add(row.Code);
                    // Add throws on a duplicate key. Line codes from one query are expected to be
                    // unique.
                    lineDic.Add(row.Code, row);
                }
            }
            else
                return null;

            List<MobileTransactionEntryRow> entryRows = new List<MobileTransactionEntryRow>();

            // Build mobile transaction entries list
            string codeFilter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCodes) + " AND "
                + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn);

            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(codeFilter, codeColumn);

            MobileTransactionEntries_FillTransientFields(entries);

            if (entries.Count < 1)
                return null;

            foreach (MobileTransactionEntryRow row in entries)
            {
                MobileTransactionLineRow line;
                // An entry whose line is missing from the dictionary is still returned, only
                // without warehouse codes.
                if (lineDic.TryGetValue(row.LineCode, out line))
                {
                    row.WHCodeTrans = line.WHCode;
                    row.ToWHCodeTrans = line.ToWHCode;
                }
                entryRows.Add(row);
            }

            return entryRows;
        }

        /// <summary>
        /// Queries the <see cref="MobileTransactionEntryDataTable"/> for the lines described by <paramref name="lineFilter"/>.
        /// </summary>
        /// <param name="lineFilter">   The filter for the lines. </param>
        /// <param name="onlyOpen">     true to only open, false to retrieve all - may take longer time for the page load... </param>
        /// <param name="entryFilter">  Additional filter for the entries, starting with " AND ". </param>
        /// <returns>   All the filtered rows. </returns>
        public virtual List<MobileTransactionEntryRow> MobileTransactionEntries_GetForLineFilter(string lineFilter, bool onlyOpen, string entryFilter = null)
        {
            List<MobileTransactionEntryRow> entryRows = new List<MobileTransactionEntryRow>();

            // No cache for mobile transactions.
            // 20110103, Added SQLColumn to get item manage batch/serial numbers in one query.
            string sql = "SELECT " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + ".*, "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageBatchNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageBatchNumbersTransColumn.ColumnName + ", "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageSerialNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageSerialNumbersTransColumn.ColumnName
                + " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine)
                + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.Items) + " ON "
                + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ItemCodeSBOColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.ItemCodeColumn)
                + " WHERE " + lineFilter + " ORDER BY " + BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn);

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(sql);

            List<MobileTransactionLineRow> rowLines = new List<MobileTransactionLineRow>();

            foreach (MobileTransactionLineRow line in lines)
                rowLines.Add(line);

            // Make sure mobile transaction lines have transient columns.
            MobileTransactionLines_FillTransientFields(rowLines);

            List<string> lineCodes = new List<string>();
            BxDictionary<string, MobileTransactionLineRow> lineDic = new BxDictionary<string, MobileTransactionLineRow>();

            if (rowLines.Count > 0)
            {
                foreach (MobileTransactionLineRow row in rowLines)
                {
                    lineCodes.Add(row.Code);
                    lineDic.Add(row.Code, row);
                }
            }
            else
                return entryRows;

            // Build mobile transaction entries list
            string codeFilter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCodes);
            if (onlyOpen)
                codeFilter = codeFilter + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            // entryFilter is appended as is, so it must start with " AND ".
            if (entryFilter != null)
                codeFilter += entryFilter;
            string codeColumn = BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn);

            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(codeFilter, codeColumn);

            MobileTransactionEntries_FillTransientFields(entries);

            if (entries.Count < 1)
                return entryRows;

            foreach (MobileTransactionEntryRow row in entries)
            {
                MobileTransactionLineRow line;
                if (lineDic.TryGetValue(row.LineCode, out line))
                {
                    row.WHCodeTrans = line.WHCode;
                    row.ToWHCodeTrans = line.ToWHCode;
                }
                entryRows.Add(row);
            }

            return entryRows;
        }

        public virtual List<MobileTransactionLineRow> MobileTransactionLines_GetForLineFilter(string lineFilter)
        {
            // No cache for mobile transactions.
            // 20110103, Added SQLColumn to get item manage batch/serial numbers in one query.
            string sql = "SELECT " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine) + ".*, "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageBatchNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageBatchNumbersTransColumn.ColumnName + ", "
                + BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.Items.ManageSerialNumbersSBOColumn) + " AS " + BxMobileLMSDataSet.Me.MobileTransactionLine.ManageSerialNumbersTransColumn.ColumnName
                + " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine)
                + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.Items) + " ON "
                + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.ItemCodeSBOColumn, BxMobileLMSDataSet.Me.MobileTransactionLine.ItemCodeColumn)
                + " WHERE " + lineFilter + " ORDER BY " + BxCoreUtility.QDBColumnNameWithLeadingZeros(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn);

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(sql);

            List<MobileTransactionLineRow> rowLines = new List<MobileTransactionLineRow>();

            foreach (MobileTransactionLineRow line in lines)
                rowLines.Add(line);

            // Make sure mobile transaction lines have transient columns.
            MobileTransactionLines_FillTransientFields(rowLines);

            return rowLines;
        }

        /// <summary>
        /// Mobile transaction head_ get head code for mobile transaction document such as ARInvoice, DeliveryNote and others.
        /// </summary>
        /// <remarks>
        /// This function forms base for the <see cref="DmOrderBased.MobileTransactionHead_GetHeadCodeForDeliveryOrder"/> like functions that
        /// query the headerCodes and are basically used by the <see cref="DmOrderBased"/> based classes for copy to target document processes.
        /// </remarks>
        /// <param name="baseDocEntry">         The base document entry. </param>
        /// <param name="baseDocType">          Type of the base document. </param>
        /// <param name="docType">              Type of the document. </param>
        /// <param name="onlyOpen">             true to only open. </param>
        /// <param name="isDraft">              true if this is a draft document. </param>
        /// <param name="forSOBatchTransfer">   true to for batch transfer. </param>
        /// <param name="forBatchDelivery">     true to for batch delivery or sales order. </param>
        /// <param name="userId">               Identifier of the employee, 0 for all. </param>
        /// <returns>   Null if it fails, else a string. </returns>
        private string MobileTransactionHead_GetHeadCodeForDocument(int baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum baseDocType, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool onlyOpen, bool isDraft, bool forSOBatchTransfer, bool forBatchDelivery, int userId = 0)
        {
            // Draft and employee conditions refer to the head columns, which is why the candidate
            // query joins head onto line.
            string lineFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntry)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(baseDocType))
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.IsDraftColumn, isDraft)
                + " AND " + (forSOBatchTransfer ? BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, BxMobileLMSTransientDocTypes.DraftBatchTransfer)
                            : "(" + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, BxMobileLMSTransientDocTypes.DraftBatchTransfer)
                            + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")")
                + " AND " + (forBatchDelivery ? (BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, BxMobileLMSTransientDocTypes.DraftDeliveryTransfer))
                            : "(" + BxCoreUtility.ClauseNE(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn, BxMobileLMSTransientDocTypes.DraftDeliveryTransfer)
                            + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.DocLineColumn) + ")");
            // Add additional filter parameter to ask for obtain transactions for specified employee when confugration key is set.
            if (userId > 0)
            {
                if (docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itIssueForProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPI", false, false)
                     || docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false))
                {
                    lineFilter = lineFilter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.EmployeeIDColumn, userId);
                }
            }
            if (onlyOpen)
                lineFilter = lineFilter + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());

            string lineCandidateCheckSql = "SELECT * FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine)
                                                            + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + " ON "
                                                            + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn, BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn)
                                                            + " WHERE " + lineFilter;

            MobileTransactionLineDataTable lineCandidates = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(lineCandidateCheckSql);

            if (lineCandidates.Count < 1)
                return null;

            // With a document type, only heads of that type qualify and the first one returned
            // wins. With ist_None, the head of the first candidate line is returned.
            if (docType != BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {

                List<string> headCodes = new List<string>();

                foreach (MobileTransactionLineRow lineCandidate in lineCandidates)
                    if (!headCodes.Contains(lineCandidate.HeadCode))
                        headCodes.Add(lineCandidate.HeadCode);

                lineFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(docType))
                            + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);
               
                MobileTransactionHeadDataTable headCandidates = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(lineFilter, null);

                return headCandidates.Count < 1 ? null : headCandidates[0].Code;
            }
            else
                return GetHead(lineCandidates[0].HeadCode).Code;
        }

        /// <summary>
        /// Mobile transaction head_ get head code for mobile transaction receipt from production or by product document.
        /// </summary>
        /// <remarks>
        /// This function forms base for the <see cref="DmProductionOrders.MobileTransactionHead_GetHeadCodeForGoodsReceipt"/> like functions that
        /// query the headerCodes and are basically used by the <see cref="DmProductionOrders"/> based classes for copy to target document processes.
        /// </remarks>
        /// <param name="baseDocEntry">         The base document entry. </param>
        /// <param name="baseDocType">          Type of the base document. </param>
        /// <param name="docType">              Type of the document. </param>
        /// <param name="onlyOpen">             true to only open. </param>
        /// <param name="isDraft">              true if this is a draft document. </param>
        /// <param name="forByProducts">        true for by products. </param>
        /// <param name="userId">               Identifier of the employee, 0 for all. </param>
        /// <returns>   Null if it fails, else a string. </returns>
        private string MobileTransactionHead_GetHeadCodeForReceiptFromProd(int baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum baseDocType, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool onlyOpen, bool isDraft, bool forByProducts, int userId = 0)
        {
            string lineFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocEntryColumn, baseDocEntry)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(baseDocType))
                + " AND " + (forByProducts ? BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, -1)
                            : "(" + BxCoreUtility.ClauseLT(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn, 0)
                            + " OR " + BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.MobileTransactionLine.BaseDocLineColumn) + ")")
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.IsDraftColumn, isDraft);
            if (onlyOpen)
                lineFilter = lineFilter + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            // Per-employee filtering applies to the main receipt only, never to by-products.
            if (userId > 0 && docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction && BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false) && !forByProducts)
            {
                lineFilter = lineFilter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.EmployeeIDColumn, userId);
            }
            string lineCandidateCheckSql = "SELECT * FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionLine)
                                                            + " INNER JOIN " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead) + " ON "
                                                            + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionLine.HeadCodeColumn, BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn)
                                                            + " WHERE " + lineFilter;


            MobileTransactionLineDataTable lineCandidates = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(lineCandidateCheckSql);

            if (lineCandidates.Count < 1)
                return null;

            if (docType != BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None)
            {


                List<string> headCodes = new List<string>();

                foreach (MobileTransactionLineRow lineCandidate in lineCandidates)
                    if (!headCodes.Contains(lineCandidate.HeadCode))
                        headCodes.Add(lineCandidate.HeadCode);

                lineFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionHead.DocTypeColumn, BxMobileLMSDataSet.VVDocumentType.ToInt(docType))
                            + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);

                MobileTransactionHeadDataTable headCandidates = myTransaction.QueryDataTable<MobileTransactionHeadDataTable>(lineFilter, null);

                return headCandidates.Count < 1 ? null : headCandidates[0].Code;
            }
            else
                return GetHead(lineCandidates[0].HeadCode).Code;
        }

        /// <summary>
        /// Reports whether an open incoming-stock entry holds this serial. An entry on a closed
        /// purchase order does not count, and is cancelled as a side effect.
        /// </summary>
        public bool MobileTransactions_IsSerialPrepared(string itemCode, string serialNumber)
        {
            string entryFilter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.ItemCodeColumn, itemCode)
                + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.SerialNumberColumn, serialNumber)
                + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.DocTypeColumn, BxMobileLMSDataSetUtils.GetIncomingStockDocumentTypesAsInt())
                + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());

            MobileTransactionEntryDataTable rows = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(entryFilter, null);

            if (rows == null || rows.Count < 1)
                return false;
            else
            {

                foreach (MobileTransactionEntryRow row in rows)
                {
                    // Only the first entry with a positive quantity is checked. Its outcome
                    // decides the result for the serial.
                    if (row.Quantity > Decimal.Zero)
                        return !CheckIfSerialsDocumentAlreadyClosed(row);
                }
                return false;
            }
        }

        /// <summary>
        /// 
        /// Check if serials document already closed. 
        /// 
        ///  There is a possible situation when you select a line item using serials and enter several serial numbers, save the transaction, but don't create PO.
        ///  In case if you will create a new transaction for the same document and will enter the same serial numbers, error message appears iin QS that serial number already assigned to previous transaction.
        ///  But in SBO (when transaction.save function called) these serial numbers are still non-existent, they're in LMS DB and they're not committed to SBO
        ///  You've got "Item {0} has been connected to a different transaction, please wait until the transaction has been completed". Also this possible for Silent Mode.
        ///  For preventing this, when serial preparation function called, need to proceed all logic about open file and then check if document is closed or not. 
        ///   If document is closed we can allow to proceed.
        /// </summary>
        /// <param name="row">  The row. </param>
        /// <returns>   True if serials document assigned to closed document, false if it is not In this case we can proceed serials validations as usual.</returns>
        private  bool CheckIfSerialsDocumentAlreadyClosed(MobileTransactionEntryRow row)
        {
            bool isAlreadyClosed=false;
            // Loads every line of the entry's head, of any status, with their entries.
            // lines[0] throws if the head has no lines.
            List<MobileTransactionLineRow> lines = MobileTransactionLines_QueryForHeadCodes( new List<string>(){row.HeadCode},false, true);
             
            // The closed check only applies when the first line's base document is a purchase
            // order. For other base types the method changes nothing and returns false.
            if (lines[0].BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder)
            {
                PurchaseOrdersRow purchOrder = new BoPurchaseOrdersImpl(this.myTransaction).GetByDocNumber( lines[0].BaseDocNumberTrans, BxCoreUtility.NULL_Int);
                isAlreadyClosed = (purchOrder.DocStatusSBO == BxMobileLMSDataSet.VVDocumentStatusEnum.dsClosed);             
            }
            foreach (MobileTransactionLineRow line in lines)
            {
                // Only lines of the same item are cancelled, together with their entries. Lines of
                // other items on the head remain.
                if (line.ItemCode != row.ItemCode)  continue;
                   
                if(isAlreadyClosed){
                    if(line.Entries != null)
                    {
                        foreach (MobileTransactionEntryRow entryRow in line.Entries)
                        {
                            entryRow.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled;
                            myTransaction.UpdateDataRow(entryRow);
                        }
                    }
                    line.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled;
                    this.myTransaction.UpdateDataRow(line);
                }
            }

            if(isAlreadyClosed)
            {
                bool allLinesCancelled = true;
                foreach(MobileTransactionLineRow line in lines)
                {
                    if (line.TransactionStatus != BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled)
                    {
                        allLinesCancelled = false;
                        break;
                    }
                }
                //if all lines were closed, need to close mobile transaction header
                if (allLinesCancelled)
                {
                    MobileTransactionHeadRow headRow = GetHead(row.HeadCode);
                    headRow.TransactionStatus = BxMobileLMSDataSet.VVTransactionStatusEnum.tsCancelled;
                    myTransaction.UpdateDataRow(headRow);
                }
            }

            return isAlreadyClosed;

        }

        /// <summary>
        /// Mobile transaction head_ get head code for mobile transaction document such as stock transfer request.
        /// </summary>
        /// <param name="baseDocEntry">         The base document entry. </param>
        /// <param name="onlyOpen">             true to only open. </param>
        /// <param name="isDraft">              true if this is a draft document. </param>
        /// <returns>   Null if it fails, else a string. </returns>
        internal string MobileTransactionHead_GetHeadCodeForStockTransferRequest(int baseDocEntry, bool onlyOpen, bool isDraft)
        {
            return MobileTransactionHead_GetHeadCodeForDocument(baseDocEntry, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_StockTransferRequest, BxMobileLMSDataSet.VVDocumentTypeEnum.ist_None, onlyOpen, isDraft, false, false, 0);
        }

        internal void MobileTransactionEntries_DeleteForEntryCode(string entryCode)
        {
            MobileTransactionEntryDataTable entries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.CodeColumn, entryCode), null);
            // The entry is deleted first. Its lines are then re-checked, and any line left without
            // entries is deleted as well. The head is never removed.
            myTransaction.DeleteUserTable(entries);

            // Prepare queries for suitable lines
            List<string> lineCodes = new List<string>();
            List<string> headCodes = new List<string>();

            if (entries != null)
            {
                foreach (var row in entries)
                {
                    if (!lineCodes.Contains(row.LineCode))
                        lineCodes.Add(row.LineCode);

                    if (!headCodes.Contains(row.HeadCode))
                        headCodes.Add(row.HeadCode);
                }
            }

            if (lineCodes.Count < 1)
                return;

            MobileTransactionLineDataTable lines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, lineCodes), null);
            if (lines == null || lines.Count < 1)
                return;

            // Prepare line codes again and see if there are any childless lines left
            List<string> lineCodesToDelete = new List<string>();
            foreach (var row in lines)
            {
                if (!lineCodesToDelete.Contains(row.Code))
                    lineCodesToDelete.Add(row.Code);
            }

            List<string> childlessLinesCodes = new List<string>();

            foreach (string lineCode in lineCodesToDelete)
            {
                // This queries entries per line, counting entries in every status, so a line that
                // still has cancelled entries is kept.
                MobileTransactionEntryDataTable lineEntries = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.LineCodeColumn, lineCode), null);
                if (lineEntries == null || lineEntries.Count < 1)
                    childlessLinesCodes.Add(lineCode);
            }

            if (childlessLinesCodes.Count > 0)
            {
                MobileTransactionLineDataTable childlessLines = myTransaction.QueryDataTable<MobileTransactionLineDataTable>(BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionLine.CodeColumn, childlessLinesCodes), null);
                myTransaction.DeleteUserTable(childlessLines);
            }


        }

        internal string MobileTransactionHeads_GetOpenHeadCodeForBinLocationForTransfer(int binInternalNumber, string itemCode)
        {
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.BinCodeInternalNumberColumn, binInternalNumber);
            filter = filter + " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.MobileTransactionEntry.ItemCodeColumn, itemCode);
            filter = filter + " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionEntry.TransactionStatusColumn, BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt());
            MobileTransactionEntryDataTable table = myTransaction.QueryDataTable<MobileTransactionEntryDataTable>(filter, null);
            if (table.Count > 0)
            {
                return table[0].HeadCode;
            }
            // Returns an empty string rather than null when no open entry uses this bin and item.
            return "";
        }
        #region // ----------------------- 20120926 - Cache **DEPRACATED** and Other - Duplicate Functions from MFMFactoryImpl_MobileTransactions.cs and MFMFactoryImpl_General.cs --------------

        /// <summary>
        /// Determines the correct document table for the document type.
        /// </summary>
        /// <param name="docType">  Type of the document. </param>
        /// <returns>   The document table. </returns>
        public virtual DataTable GetDocumentTable(BxMobileLMSDataSet.VVDocumentTypeEnum docType)
        {
            switch (docType)
            {
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceipt:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itReceiptFromProduction:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itByProductReceipt:
                    return BxMobileLMSDataSet.Me.GoodsReceipt;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsIssue:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itIssueForProduction:
                    return BxMobileLMSDataSet.Me.GoodsIssue;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_PurchaseOrder:
                    return BxMobileLMSDataSet.Me.PurchaseOrders;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReceiptPO:
                    return BxMobileLMSDataSet.Me.GoodsReceiptPO;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_SalesOrder:
                    return BxMobileLMSDataSet.Me.SalesOrders;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itARInvoice:
                    return BxMobileLMSDataSet.Me.ARInvoice;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPInvoice:
                    return BxMobileLMSDataSet.Me.PurchaseInvoice;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itAPCreditNote:
                    return BxMobileLMSDataSet.Me.APCreditMemo;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itGoodsReturnPO:
                    return BxMobileLMSDataSet.Me.GoodsReturnPO;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itDeliveryNote:
                    return BxMobileLMSDataSet.Me.DeliveryNote;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itInventoryTransfer:
                    return BxMobileLMSDataSet.Me.InventoryTransfer;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_ProductionOrder:
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itWorkOrder:
                    return BxMobileLMSDataSet.Me.ProductionOrders;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itReturns:
                    return BxMobileLMSDataSet.Me.Returns;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.itARCreditMemo:
                    return BxMobileLMSDataSet.Me.ARCreditMemo;
                case BxMobileLMSDataSet.VVDocumentTypeEnum.ist_StockTransferRequest:
                    return BxMobileLMSDataSet.Me.InventoryTransferRequest;
                default:
                    // Any type not listed here throws. GetDocNumber depends on that for non-draft
                    // lookups.
                    throw new Exception("Cannot get table for document type: " + docType);
            }
        }

        /// <summary>
        /// Gets document number based on document entry, document type and whether the document is draft.
        /// 
        /// If the <paramref name="docType"/> is a pick list, the document entry itself is returned.
        /// </summary>
        /// <param name="docEntry">     The document entry. </param>
        /// <param name="docType">      Type of the document. </param>
        /// <param name="isDraft">      true if this is a draft document. </param>
        /// <returns>   The document number. </returns>
        public virtual int GetDocNumber(int docEntry, BxMobileLMSDataSet.VVDocumentTypeEnum docType, bool isDraft)
        {
            // Cache view was replaced by direct query
            string filter;
            string sqlStr;
            // The key joins document type and entry, for example "17*250", and marks drafts, whose
            // entries are numbered apart from the posted documents.
            string cacheKey = BxMobileLMSDataSet.VVDocumentType.ToInt(docType) + "*" + docEntry + (isDraft ? "*Draft" : "");

            int docNum;

            // The cache is static, so it is shared across all instances and transactions, and
            // entries never expire.
            if (DocNumberCache.TryGetValue(cacheKey, out docNum))
                return docNum;
            else if (docType == BxMobileLMSDataSet.VVDocumentTypeEnum.itPickList)
            {
                // A pick list has no separate number, so the entry itself is returned and never
                // cached.
                return docEntry;
            }
            else
            {
                // The PurchaseOrders column names are used for every document table, which assumes
                // all document tables share those column names.
                filter = BxCoreUtility.DBColumnName(BxMobileLMSDataSet.Me.PurchaseOrders.DocNumSBOColumn) + " FROM "
                    + BxCoreUtility.QDBTableName(isDraft ? (DataTable)BxMobileLMSDataSet.Me.DocumentDraft : GetDocumentTable(docType)) +
                    " WHERE " + BxCoreUtility.DBColumnName(BxMobileLMSDataSet.Me.PurchaseOrders.DocEntrySBOColumn) + " = " + BxCoreUtility.ToSQLString(docEntry);
            }
            sqlStr = "SELECT " + filter;

            // A missing document yields NULL_Int, and that value is cached as well.
            docNum = BxCoreUtility.NULL_Int;
            using (TxISQLRecordset rs = myTransaction.GetRecordset(sqlStr))
            {
                if (!rs.EoF)
                {
                    docNum = rs.GetFieldInt(BxCoreUtility.DBColumnName(BxMobileLMSDataSet.Me.PurchaseOrders.DocNumSBOColumn));
                }
            }

            // ContainsKey guards against a key added by another caller since the lookup above,
            // because Add would throw on a duplicate.
            if (!DocNumberCache.ContainsKey(cacheKey)) DocNumberCache.Add(cacheKey, docNum);

            return docNum;
        }

        /// <summary>
        /// Gets document numbers for Head Codes.
        /// </summary>
        /// <param name="headCodes">    The head codes. </param>
        /// <returns>   The document numbers. </returns>
        public virtual List<int> GetDocNumbers(List<string> headCodes)
        {
            List<int> numbers = new List<int>();
            // One number is returned per head row found, in the order the database returns them,
            // and not in the order of headCodes.
            string sql = "SELECT " + BxCoreUtility.DBColumnName(BxMobileLMSDataSet.Me.MobileTransactionHead.DocNumberColumn)
                + " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.MobileTransactionHead)
                + " WHERE " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.MobileTransactionHead.CodeColumn, headCodes);

            using (TxISQLRecordset rs = myTransaction.GetRecordset(sql))
            {
                while (!rs.EoF)
                {
                    numbers.Add(rs.GetFieldInt(BxMobileLMSDataSet.Me.MobileTransactionHead.DocNumberColumn.ColumnName));

                    rs.MoveNext();
                }
            }

            return numbers;
        }

        #endregion
    }
}
