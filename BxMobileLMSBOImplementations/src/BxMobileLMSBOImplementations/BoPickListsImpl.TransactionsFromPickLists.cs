/*
 * Turns picked pick-list lines into new mobile transaction heads, lines and entries. Lines are
 * grouped under one head when they share a business partner, ship-to code, ship-to description and
 * delivery address. GenerateTransactionsFromPickLists loads the base documents (sales orders, A/R
 * invoices or inventory transfer requests) in one query, then walks each pick line. For each line
 * it reads the matching base document lines for address and description, and inserts rows through
 * myTransaction with codes drawn from the sequence service. For batch- or serial-managed items it
 * first calls ExplorePickLineSerialBatchesForIssueFirstByBinItems, which rebuilds the line's bin
 * detail rows from its MobileSerialBatch text and checks their total against the picked quantity
 * using QuantitiesAccuracySBO.
 */
using BxDALforADONET;
using BxLibCore;
using BxMobileLMSDataSets;
using System;
using System.Linq;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    public partial class BoPickListsImpl
    {
        // ReSharper disable BuiltInTypeReferenceStyle
        // ReSharper disable FieldCanBeMadeReadOnly.Local

        public class PickListQueryParameters
        {
            /// <summary>
            /// Plain public fields with no validation: an unset int is 0, unset strings and the
            /// list are null, bools are false and PickDate is DateTime.MinValue, so a reader can't
            /// tell an unset value from a deliberate 0 or false.
            /// </summary>
            public int AbsEntry;
            public System.Collections.Generic.List<int> AbsEntries;
            public bool OnlySpecifiedAbsEntries;
            public DateTime PickDate;
            public int EmployeeNo;
            public string CardCode;
            public string ItemCode;
            public string WarehouseCode;
            public string BinLocationCode;
            public bool OnlyOpen;
            public int BranchId;
            public int PageNum;
        }

        /// <summary>
        /// Every head, line and entry is inserted through myTransaction as it is built. The
        /// returned heads also carry their Lines, and each line its Entries, in memory. If the base
        /// table for a known base type is null, the method throws partway through, after earlier
        /// rows have already been inserted.
        /// </summary>
        public System.Collections.Generic.List<MobileTransactionHeadRow> GenerateTransactionsFromPickLists(BxADONETSequenceService seq, 
                                                                                                                  System.Collections.Generic.List<PickListsRow> pickLists, 
                                                                                                                  string warehouseCodeTo,
                                                                                                                  string binCodeTo, 
                                                                                                                  int binNumberTo, 
                                                                                                                  VVDocumentTypeEnum transLineBaseDocType,
                                                                                                                  VVDocumentTypeEnum transLineDocType, int branchId)
        {
            // Keyed by the grouping text built below. A line whose key already exists reuses that
            // head's code and is appended to its Lines instead of starting a new head.
            var resultDic = new System.Collections.Generic.Dictionary<string, MobileTransactionHeadRow>();

            //create a cache to store orders
            var baseDocEntries = new System.Collections.Generic.List<int>();
            // Gathers base document entries from every line, including released or unpicked lines
            // skipped later, so the base documents are read in a single query rather than once per
            // line.
            foreach (PickListsRow pickList in pickLists)
            {
                foreach (PickLists_LinesRow pickListLine in pickList.Lines)
                {
                    // Contains keeps each entry once, at the cost of a linear scan per line.
                    if (!baseDocEntries.Contains(pickListLine.OrderEntrySBO))
                        baseDocEntries.Add(pickListLine.OrderEntrySBO);
                }
            }
            //do query here and creat a cache here
            SalesOrdersDataTable orders = null;
            ARInvoiceDataTable invoiceDataTable = null;
            InventoryTransferRequestDataTable inventoryTransferRequestDataTable = null;
            // Only the table for transLineBaseDocType is filled. For any other type no base data
            // is loaded, nothing throws below, and the ship-to part of every key stays null.
            switch (transLineBaseDocType)
            {
                case VVDocumentTypeEnum.vvdtSALES_ORDERS:
                    orders =
                        BxMobileLMSBOFactoryImpl.Me.GetSalesOrders(myTransaction).QueryByDocEntries(
                            baseDocEntries, branchId);
                    break;

                case VVDocumentTypeEnum.vvdtARINVOICE:
                    invoiceDataTable =
                        BxMobileLMSBOFactoryImpl.Me.GetARInvoices(myTransaction).QueryByDocEntries(baseDocEntries,
                                                                                                   branchId);
                    break;

                case VVDocumentTypeEnum.vvdtINVENTORYTRANSFERREQUESTS:
                    inventoryTransferRequestDataTable =
                        BxMobileLMSBOFactoryImpl.Me.GetInventoryTransferRequests(myTransaction).QueryByAbsEntries(
                            baseDocEntries, branchId);
                    break;

                default:
                    break;
            }

            foreach (PickListsRow pickListDr in pickLists)
            {
                // Reset for each pick list but carried from line to line within it, so once a line
                // supplies a delivery address, later lines of the same pick list keep it unless
                // they bring their own.
                string addressFromPickList = null;

                foreach (PickLists_LinesRow pickLine in pickListDr.Lines)
                {
                    if (pickLine.PickStatusSBO == VVPickStatusEnum.vvpsReleased)
                        continue; //this result on duplicated Mobile Transactions..

                    // A line with zero or negative picked quantity produces no transaction rows
                    // and does not change the carried address.
                    if (pickLine.PickedQuantitySBO <= 0)
                        continue;

                    if (pickLine.DeliveryAddress != null)
                        addressFromPickList = pickLine.DeliveryAddress;

                    //Add to the result dictionary by card code and bp address in base document line
                    int baseDocEntry = pickLine.OrderEntrySBO;
                    string pickLineResultDicKeyShipTo = null;
                    string pickLineResultDicKeyShipToDescription = null;

                    switch (transLineBaseDocType)
                    {
                        case VVDocumentTypeEnum.vvdtSALES_ORDERS:
                            // A null table throws. A table that simply lacks this entry does not
                            // throw; see the note below.
                            if (orders == null)
                                throw new Exception("Base Sales Orders not found for Pick List " + pickListDr.AbsoluteEntrySBO);
                            // FindByDocEntry returns null when the base document was not among the
                            // queried entries, for example because branchId filtered it out; the
                            // line is then grouped without a ship-to code.
                            pickLineResultDicKeyShipTo = orders.FindByDocEntry(baseDocEntry)?.ShipToCodeSBO;
                            break;

                        case VVDocumentTypeEnum.vvdtARINVOICE:
                            // Same handling as sales orders: no table throws, a missing invoice
                            // leaves the ship-to code null.
                            if (invoiceDataTable == null)
                                throw new Exception("Base Invoices not found for Pick List " + pickListDr.AbsoluteEntrySBO);
                            pickLineResultDicKeyShipTo = invoiceDataTable.FindByDocEntry(baseDocEntry)?.ShipToCodeSBO;
                            break;

                        case VVDocumentTypeEnum.vvdtINVENTORYTRANSFERREQUESTS:
                            // Same handling again, but for transfer requests loaded by AbsEntry.
                            if (inventoryTransferRequestDataTable == null)
                                throw new Exception("Base Transfer Requests not found for Pick List " +
                                                    pickListDr.AbsoluteEntrySBO);
                            pickLineResultDicKeyShipTo =
                                inventoryTransferRequestDataTable.FindByDocEntry(baseDocEntry)?.ShipToCodeSBO;
                            break;
                    }

                    int prevLineNum = pickLine.OrderRowIDSBO-1;
                    switch (transLineBaseDocType)
                    {
                        case VVDocumentTypeEnum.vvdtSALES_ORDERS:
                            // Unlike the header lookup, these base lines are queried once per pick
                            // line.
                            var rows =
                                BxMobileLMSBOFactoryImpl.Me.GetSalesOrderLines(myTransaction).
                                    QueryForDocEntryAndLineNums(baseDocEntry,
                                                                new System.Collections.Generic.List<int>() { prevLineNum, pickLine.OrderRowIDSBO });
                            if (rows != null)
                            {
                                // SingleOrDefault throws if the query returns two rows with the
                                // same line number.
                                var previousLine = rows.SingleOrDefault(l => l.LineNumSBO == prevLineNum);
                                var currentLine = rows.SingleOrDefault(l => l.LineNumSBO == pickLine.OrderRowIDSBO);
                                // The previous base line's address is used only when neither this
                                // pick line nor an earlier line of the same pick list supplied
                                // one. Once set, it is carried to the following lines.
                                if (pickLine.OrderRowIDSBO>0 && previousLine != null && addressFromPickList == null && pickLine.DeliveryAddress == null)
                                    addressFromPickList = previousLine.AddressSBO;
                                // The current base line's ship-to description becomes part of the
                                // grouping key.
                                if (currentLine != null )
                                    pickLineResultDicKeyShipToDescription = currentLine.ShipToDescriptionSBO;
                            }
                            break;

                        case VVDocumentTypeEnum.vvdtARINVOICE:
                            // Mirrors the sales order case with A/R invoice lines and the same two
                            // line numbers.
                            var invoiceRows = BxMobileLMSBOFactoryImpl.Me.GetARInvoiceLines(myTransaction).QueryForDocEntryAndLineNums(baseDocEntry, new System.Collections.Generic.List<int>() { prevLineNum, pickLine.OrderRowIDSBO });
                            if (invoiceRows != null)
                            {
                                var invoicePreviousLine = invoiceRows.SingleOrDefault(l => l.LineNumSBO == prevLineNum);
                                var invoiceCurrentLine = invoiceRows.SingleOrDefault(l => l.LineNumSBO == pickLine.OrderRowIDSBO);
                                if (pickLine.OrderRowIDSBO > 0 && invoicePreviousLine != null && addressFromPickList == null && pickLine.DeliveryAddress == null)
                                    addressFromPickList = invoicePreviousLine.AddressSBO;
                                if (invoiceCurrentLine != null)
                                    pickLineResultDicKeyShipToDescription = invoiceCurrentLine.ShipToDescriptionSBO;
                            }
                            break;

                        case VVDocumentTypeEnum.vvdtINVENTORYTRANSFERREQUESTS: //for Transfer Request lines must be selected by DocEntry and LineNum
                            // Transfer request lines are fetched through a map of DocEntry to line
                            // numbers. It holds one entry with the same two line numbers as the
                            // other cases.
                            var docEntriesAndLines = new BxLibCore.BxDictionary<int, System.Collections.Generic.List<int>>();
                            docEntriesAndLines.Add(baseDocEntry, new System.Collections.Generic.List<int>() { prevLineNum, pickLine.OrderRowIDSBO });
                            var transferRequestDocLines =
                                BxMobileLMSBOFactoryImpl.Me.GetInventoryTransferRequestLines(myTransaction).
                                    QueryForDocEntriesAndLines(docEntriesAndLines);
                            if (transferRequestDocLines != null)
                            {
                                var requestPreviousLine = transferRequestDocLines.SingleOrDefault(l => l.LineNumSBO == prevLineNum);
                                var requestCurrentLine = transferRequestDocLines.SingleOrDefault(l => l.LineNumSBO == pickLine.OrderRowIDSBO);
                                if (pickLine.OrderRowIDSBO > 0 && requestPreviousLine != null && addressFromPickList == null && pickLine.DeliveryAddress == null)
                                    addressFromPickList = requestPreviousLine.AddressSBO;
                                if (requestCurrentLine != null)
                                    pickLineResultDicKeyShipToDescription = requestCurrentLine.ShipToDescriptionSBO;
                            }
                            break;
                    }

                    // Nulls concatenate as empty text. Card C1, ship-to S1, no description and
                    // address "Dock 4" give "C1:S1::Dock 4". Lines differing in any of the four
                    // parts go to separate heads.
                    string pickLineResultDicKey = pickLine.CardCodeTrans + ":" + pickLineResultDicKeyShipTo + ":" + pickLineResultDicKeyShipToDescription + ":" + addressFromPickList;

                    // For a new key the head code is drawn here, before the line code. The head
                    // row itself is inserted only after this line and its entries.
                    string mobileTransactionHeadCode = resultDic.ContainsKey(pickLineResultDicKey) ? resultDic[pickLineResultDicKey].Code : seq.GetNextNumber();
                    var mobileTransactionLineCode = seq.GetNextNumber();

                    //write result line from picklist line
                    var resultLine = BxMobileLMSDataSet.Me.MobileTransactionLine.NewMobileTransactionLineRow();
                    BxCoreUtility.SetCodeAndName(resultLine, mobileTransactionLineCode, false);
                    // Base fields point back to the sales order, invoice or request line, while
                    // DocEntry, DocLine and PickListID point to the pick list and its line.
                    resultLine.BaseCardCode = pickLine.CardCodeTrans;
                    resultLine.BaseDocEntry = pickLine.OrderEntrySBO;
                    resultLine.BaseDocLine = pickLine.OrderRowIDSBO;
                    resultLine.BaseDocType = transLineBaseDocType;
                    resultLine.DocEntry = pickListDr.AbsoluteEntrySBO;
                    resultLine.DocLine = pickLine.LineNumberSBO;
                    resultLine.DocType = transLineDocType;
                    resultLine.CloseSourceLine = false;
                    resultLine.HeadCode = mobileTransactionHeadCode;
                    resultLine.ItemCode = pickLine.ItemCodeTrans;
                    resultLine.ItemNameTrans = pickLine.ItemNameTrans;
                    resultLine.ManageBatchNumbersTrans = pickLine.ManageBatchNumbersTrans;
                    resultLine.ManageSerialNumbersTrans = pickLine.ManageSerialNumbersTrans;
                    resultLine.PickListID = pickListDr.AbsoluteEntrySBO;
                    resultLine.PriceListNumber = 0;
                    // The target warehouse comes from the parameter and is the same for every
                    // line. Price list and unit price are fixed at 0.
                    resultLine.ToWHCode = warehouseCodeTo;
                    resultLine.TransactionStatus = VVTransactionStatusEnum.vvtsNew;
                    resultLine.UnitPrice = 0.0m;
                    resultLine.WHCode = pickLine.WarehouseCodeTrans;

                    using (var detector = new BxLibCore.BXPerformanceBottleneckDetector("GenerateTransactionsFromPickLists__InsertDataRow(transLine)", 0))
                    {
                        // The line row is inserted before its entries, and before its head when
                        // the head is new.
                        myTransaction.InsertDataRow(resultLine);
                    }

                    //write result line entries from picklist line
                    resultLine.Entries = new System.Collections.Generic.List<MobileTransactionEntryRow>();

                    // For managed items SerBatBins is replaced from MobileSerialBatch first, so
                    // the count taken next reflects the expanded rows.
                    if (pickLine.ManageBatchNumbersTrans || pickLine.ManageSerialNumbersTrans) //fill serialbatches from MobileSerialBatch string
                        ExplorePickLineSerialBatchesForIssueFirstByBinItems(pickLine); //exploded batches to store in detail(link properly to line)

                    // With no detail rows, no block is reserved and the line is kept with no
                    // entries.
                    int recordsCount = pickLine.SerBatBins.Count;
                    string blockStart = null;
                    string blockEnd;
                    if (recordsCount > 0)
                    {
                        // One block of recordsCount numbers is reserved. Each entry takes
                        // blockStart, and IncrementSequence then advances it, so entries dropped
                        // for zero quantity still use up a number.
                        seq.GetBlock(recordsCount, out blockStart, out blockEnd); //retrieve a block of sequence numbers
                    }

                    foreach (PickLists_SerialBatchBinDetailsRow serialBatchBinRow in pickLine.SerBatBins)
                    {
                        var resultEntry = BxMobileLMSDataSet.Me.MobileTransactionEntry.NewMobileTransactionEntryRow();
                        BxCoreUtility.SetCodeAndName(resultEntry, blockStart, false);
                        blockStart = seq.IncrementSequence(ref blockStart);

                        // When both flags are set, only the batch number is written.
                        if (resultLine.ManageBatchNumbersTrans)
                            resultEntry.BatchNumber = serialBatchBinRow.BatchNumberTrans;
                        else if (resultLine.ManageSerialNumbersTrans)
                            resultEntry.SerialNumber = serialBatchBinRow.SerialNumberTrans;
                        resultEntry.BatchWriteAdmissionDate = false;
                        resultEntry.BatchWriteExpiryDate = false;
                        resultEntry.BatchWriteManufacturingDate = false;
                        resultEntry.BatchWriteNotes = false;
                        resultEntry.BinCode = serialBatchBinRow.BinLocationCodeTrans;
                        resultEntry.BinCodeInternalNumber = serialBatchBinRow.BinInternalNumberSBO;
                        resultEntry.DocEntry = pickListDr.AbsoluteEntrySBO;
                        resultEntry.DocLine = pickLine.LineNumberSBO;
                        resultEntry.DocType = transLineDocType;
                        resultEntry.HeadCode = mobileTransactionHeadCode;
                        resultEntry.IsRejected = false;
                        resultEntry.ItemCode = pickLine.ItemCodeTrans;
                        resultEntry.ItemsPerUnit = pickLine.ItemsPerUnit;
                        resultEntry.LineCode = mobileTransactionLineCode;
                        // Example: a non-managed item with 5 picked on the line and a detail row
                        // of 0 with no bin code gets quantity 5. The same detail row with bin code
                        // B1 gets 0, and the entry is dropped.
                        resultEntry.Quantity =
                            (!pickLine.ManageBatchNumbersTrans &&
                             !pickLine.ManageSerialNumbersTrans &&
                             serialBatchBinRow.PickedQuantitySBO == Decimal.Zero &&
                             String.IsNullOrEmpty(serialBatchBinRow.BinLocationCodeTrans))
                                ? pickLine.PickedQuantitySBO //take total pickedquantity for the record when items are not managed by BinLocations
                                : serialBatchBinRow.PickedQuantitySBO;
                        // The target bin code and number are set only when given. Otherwise the
                        // entry leaves them at their row defaults.
                        if (!System.String.IsNullOrEmpty(binCodeTo))
                            resultEntry.ToBinCode = binCodeTo;
                        if (binNumberTo > 0)
                            resultEntry.ToBinCodeInternalNumber = binNumberTo;
                        resultEntry.TransactionStatus = VVTransactionStatusEnum.vvtsNew;
                        resultEntry.UoMAbsEntry = pickLine.UoMAbsEntry;
                        resultEntry.UoMCode = pickLine.UoMCodeTrans;
                        resultEntry.WHCodeTrans = pickLine.WarehouseCodeTrans;

                        // Zero-quantity entries are neither inserted nor attached to the line.
                        if (resultEntry.Quantity != Decimal.Zero)
                        {
                            using (var detector = new BxLibCore.BXPerformanceBottleneckDetector("GenerateTransactionsFromPickLists__InsertDataRow(entry)",0))
                            {
                                myTransaction.InsertDataRow(resultEntry);
                            }
                            resultLine.Entries.Add(resultEntry);
                        }
                    }

                    //Add transLine to dictionary or create a new transaction head
                    if (resultDic.ContainsKey(pickLineResultDicKey))
                    {
                        // The line joins the head created by the first line with the same key.
                        resultDic[pickLineResultDicKey].Lines.Add(resultLine);
                    }
                    else
                    {
                        // The head takes its card code and name from the first line that produced
                        // this key.
                        var resultHead = BxMobileLMSDataSet.Me.MobileTransactionHead.NewMobileTransactionHeadRow();
                        BxCoreUtility.SetCodeAndName(resultHead, mobileTransactionHeadCode, false);
                        resultHead.BaseDocTypeTrans = transLineBaseDocType;
                        resultHead.CardCode = pickLine.CardCodeTrans;
                        resultHead.CardName = pickLine.CardNameTrans;
                        resultHead.DocType = transLineDocType;
                        resultHead.IsDraft = false;
                        resultHead.OriginatorSystem = BxMobileLMSLocalization.L.BxMobileWH9;
                        // Creation and posting share one date. The times keep only hour and
                        // minute.
                        resultHead.CreationDate = resultHead.PostingDate = DateTime.Now;
                        resultHead.PostingTime = resultHead.CreationTime = new BxTime(DateTime.Now.Hour, DateTime.Now.Minute);
                        resultHead.TransactionStatus = VVTransactionStatusEnum.vvtsNew;

                        using (var detector = new BxLibCore.BXPerformanceBottleneckDetector("GenerateTransactionsFromPickLists__InsertDataRow(headRow)", 0))
                        {
                            // The head is inserted after its first line and that line's entries.
                            myTransaction.InsertDataRow(resultHead);
                        }

                        resultHead.Lines = new System.Collections.Generic.List<MobileTransactionLineRow> { resultLine };
                        resultDic.Add(pickLineResultDicKey, resultHead);
                    }
                }
            }

            //Narrow result
            var resultList = new System.Collections.Generic.List<MobileTransactionHeadRow>();
            // The heads are copied out of the dictionary's values into a plain list.
            foreach (MobileTransactionHeadRow resultHead in resultDic.Values)
            {
                resultList.Add(resultHead);
            }
            return resultList;
        }

        /// <summary>
        /// Only called for batch- or serial-managed lines. It replaces the line's bin detail rows
        /// with one row per piece of its MobileSerialBatch text. It throws if a piece's location
        /// matches no existing row or the pieces don't add up to the picked quantity.
        /// </summary>
        private void ExplorePickLineSerialBatchesForIssueFirstByBinItems(PickLists_LinesRow pickLine)
        {
            // Runs only with non-empty text and at least one existing detail row. Otherwise the
            // rows stay as they are and no quantity check is made.
            if (!BxCoreUtility.IsEmpty(pickLine.MobileSerialBatch) && pickLine.SerBatBins != null && pickLine.SerBatBins.Count > 0)
            {
                var existingSerBatBins = new System.Collections.Generic.List<PickLists_SerialBatchBinDetailsRow>();
                // Copied before Clear so the original rows remain available for matching locations
                // and as the source table for new rows.
                existingSerBatBins.AddRange(pickLine.SerBatBins);
                pickLine.SerBatBins.Clear();
                // Read as triples of location*serialOrBatch*quantity: "B-01*LOT7*2,5" gives
                // location B-01, batch LOT7 and quantity 2.5. A piece count that is not a multiple
                // of three makes i + 1 or i + 2 run past the array and throws
                // IndexOutOfRangeException.
                string[] arrSerBatchesQuantities = pickLine.MobileSerialBatch.Split('*');
                decimal sumQuantitiesForCheck = Decimal.Zero;
                for (int i = 0; i < arrSerBatchesQuantities.Length; i += 3)
                {
                    string location = arrSerBatchesQuantities[i];
                    string serialBatch = arrSerBatchesQuantities[i + 1];
                    // A comma decimal is turned into a dot so the invariant-culture parse accepts
                    // it.
                    if (arrSerBatchesQuantities[i + 2].Contains(","))
                        arrSerBatchesQuantities[i + 2] = arrSerBatchesQuantities[i + 2].Replace(',', '.');
                    decimal quantity = decimal.Parse(arrSerBatchesQuantities[i + 2],
                                                     System.Globalization.CultureInfo.InvariantCulture);
                    // A row with a positive bin internal number is matched by bin code, otherwise
                    // by warehouse code. Find returns the first match, so repeated locations in
                    // the text all map to the same base row.
                    PickLists_SerialBatchBinDetailsRow serBatBinRow =
                        existingSerBatBins.Find(sbb => sbb.BinInternalNumberSBO > 0
                                                           ? sbb.BinLocationCodeTrans == location
                                                           : sbb.WarehouseCodeTrans == location);
                    if (serBatBinRow == null)
                        throw new Exception(String.Format("Cannot find base row for MobileSerialBatch, location={0} serialbatch={1}", location, serialBatch));
                    // The new row is created from the first existing row's table. Only the bin
                    // number and bin code are taken from the matched row.
                    PickLists_SerialBatchBinDetailsRow newSerBatBinRow = existingSerBatBins[0].Table.NewRow() as PickLists_SerialBatchBinDetailsRow;
                    if (pickLine.ManageBatchNumbersTrans)
                        newSerBatBinRow.BatchNumberTrans = serialBatch;
                    else
                        newSerBatBinRow.SerialNumberTrans = serialBatch;
                    newSerBatBinRow.BinInternalNumberSBO = serBatBinRow.BinInternalNumberSBO;
                    newSerBatBinRow.BinLocationCodeTrans = serBatBinRow.BinLocationCodeTrans;
                    newSerBatBinRow.PickedQuantitySBO = quantity;
                    // Running total for the check against the line's picked quantity after the
                    // loop.
                    sumQuantitiesForCheck += quantity;
                    pickLine.SerBatBins.Add(newSerBatBinRow);
                }

                // Example with QuantitiesAccuracySBO 2: pieces 1.004 and 2.001 sum to 3.005, which
                // rounds away from zero to 3.01. A picked quantity of 3.01 passes; 3 throws.
                decimal roundedAllBatchesQuantity = decimal.Round(sumQuantitiesForCheck, QuantitiesAccuracySBO, MidpointRounding.AwayFromZero);
                decimal roundedActualQuantity = decimal.Round(pickLine.PickedQuantitySBO, QuantitiesAccuracySBO, MidpointRounding.AwayFromZero);

                // When this throws, SerBatBins has already been replaced by the parsed rows.
                if (roundedAllBatchesQuantity != roundedActualQuantity)
                    throw new Exception("Picked quantity is not equal to MobileSerialBatch quantity, please check pick list");
            }
        }

        /// <summary>
        /// Fetched from the administration settings on first use and kept in
        /// myQuantitiesAccuracySBO. A stored value of zero or less causes a fresh lookup on every
        /// read.
        /// </summary>
        private int QuantitiesAccuracySBO
        {
            get
            {
                if (myQuantitiesAccuracySBO <= 0)
                {
                    myQuantitiesAccuracySBO = BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SBOAdministrationGet().QuantitiesAccuracySBO;
                }
                return myQuantitiesAccuracySBO;
            }
        }

        /// <summary>
        /// Static, so each dictionary is shared by every BoPickListsImpl instance for the life of
        /// the process. Each maps string keys to integer indexes.
        /// </summary>
        private static readonly BxDictionary<string, int> BaseDocIdxForBaseDocDataCache = new BxDictionary<string, int>();
        private static readonly BxDictionary<string, int> PickListIdxForBaseDocDataCache = new BxDictionary<string, int>();

        // ReSharper restore FieldCanBeMadeReadOnly.Local
        // ReSharper restore BuiltInTypeReferenceStyle
        private static System.Collections.Generic.List<PickLists_LinesRow> PickListLinesCache = new System.Collections.Generic.List<BxMobileLMSDataSets.BxMobileLMSDataSet.PickLists_LinesRow>();
    }
}
