/*
 * Copies the batches and serials that mobile picking rows record onto the base documents of their
 * pick lists (sales orders, invoices, inventory transfer requests and production orders) through
 * the SAP Business One DI API, and marks the rows synchronized or failed. The public
 * SetBaseDocAllocations sets the rows' item flags and reads the stock of serials without number
 * and where they sit on bins, then calls the private overload. That overload refreshes the shared
 * pick list line cache, fills line index caches for base documents and pick lists, groups the rows
 * by base document, and updates and saves each document once. The current row, base type and pick
 * list line maps are held in fields, so the helper methods only work after the loop has set them.
 * Serials without number that are taken for picked serials are collected and written back only
 * after the overload returns; a failure marks the row being processed failed and is thrown on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxDALforSBODIAPI;
using BxLibCore;
using BxMobileLMSDataSets;
using SAPbobsCOM;
using BxMobileLMSLocalization;

namespace BxMobileLMSBOImplementations
{
    public partial class BoPickListsImpl
    {
        /// <summary>
        /// The DI API transaction that every query, COM object and row update in this class goes
        /// through; the error paths after Update cast it to BxSBODITransaction to read the
        /// company's last error.
        /// </summary>
        private readonly BxIDALTransaction myTransaction;

        // The mobile picking rows to synchronise, and the one being processed.
        private IEnumerable<BxMobileLMSDataSet.MobilePickingDataRow> myMPTable;
        /// <summary>
        /// The row being handled by the private SetBaseDocAllocations loop. The serial helpers read
        /// it instead of taking a parameter, and the overload's catch marks it failed.
        /// </summary>
        private BxMobileLMSDataSet.MobilePickingDataRow myMPRow;
        /// <summary>
        /// Base object type of the group being handled. UpdateBaseDocumentSerialIfNeeded and the
        /// serial-on-bin matching build their keys from it.
        /// </summary>
        private BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum myPLLType;

        // Pick list line number to line index, for the released and the picked view.
        private BxDictionary<int, int> myPLLNumToIndexReleased;
        /// <summary>
        /// Rebuilt in the sales order and invoice branch only when a row names a different pick
        /// list from the row before it.
        /// </summary>
        private BxDictionary<int, int> myPLLNumToIndexPicked;

        // The current pick list line and its collections.
        private PickLists_Lines myPLLs;
        private BatchNumbers myPLLBatchNums;
        private SerialNumbers myPLLSerialNums;
        private DocumentLinesBinAllocations myPLLBinAllocs;

        // Quantities per mobile picking row code, saved so they can be restored later.
        private readonly Dictionary<string, double> myBaseDocBatchQtysTaken = new Dictionary<string, double>();
        private readonly Dictionary<string, double> mySavedRlsdBatchRecQtys = new Dictionary<string, double>();
        private readonly Dictionary<string, double> mySavedRlsdBinRecQtysForBatch = new Dictionary<string, double>();
        private readonly Dictionary<string, double> mySavedPkdBatchRecQtys = new Dictionary<string, double>();
        private readonly Dictionary<string, double> mySavedPkdBinRecQtysForBatch = new Dictionary<string, double>();

        private int myQuantitiesAccuracySBO;

        public BoPickListsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// The pick lists with the given entries; entries that do not exist are left out.
        /// </summary>
        public virtual BxMobileLMSDataSet.PickListsDataTable QueryByAbsEntries(List<int> absEntries)
        {
            // BxCoreUtility.Parameters receives this list and the entries. Its returned text goes
            // inside IN (...), and the list, turned into an array, is passed as the query's
            // arguments.
            var parameters = new List<object>();
            return myTransaction.QueryDataTableWithParameters<BxMobileLMSDataSet.PickListsDataTable>(
                "SELECT * FROM [OPKL] WHERE [AbsEntry] IN (" + BxCoreUtility.Parameters(parameters, absEntries) + ")", parameters.ToArray());
        }

        /// <summary>
        /// Writes the batches and serials picked in the mobile picking rows onto the base documents of their
        /// pick lists (see the private SetBaseDocAllocations) and sets the rows it looked at synchronized; the
        /// rows' batch and serial flags are filled from their items first. A
        /// picked serial may take a serial without number that the items have in stock, of the warehouse (or,
        /// without one, of the branch when one is given); those taken get the picked serial numbers. A row
        /// that fails is set failed with the error, in the transaction, and the error is thrown on.
        /// </summary>
        public virtual void SetBaseDocAllocations(BxMobileLMSDataSet.MobilePickingDataDataTable mobilePickingRows, string warehouseCode, int branchId)
        {
            // Kept in a field so the private overload and SetMobilePickingError walk the same
            // rows.
            myMPTable = mobilePickingRows;
            // Items are queried once for the distinct item codes. A code with no item row gets
            // both flags false below, which drops that row from rowsToSync and from every loop of
            // the private overload.
            BxMobileLMSDataSet.ItemsDataTable items = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction)
                .QueryByItemCodes(mobilePickingRows.Select(r => r.ItemCode).Distinct().ToList());
            foreach (BxMobileLMSDataSet.MobilePickingDataRow row in mobilePickingRows)
            {
                BxMobileLMSDataSet.ItemsRow itemRow = items.FindByItemCode(row.ItemCode);
                row.ManageBatchNumbersTrans = itemRow != null && itemRow.ManageBatchNumbersSBO;
                row.ManageSerialNumbersTrans = itemRow != null && itemRow.ManageSerialNumbersSBO;
            }
            // Rows that have not yet failed or synchronized and that are managed by batch or
            // serial. The same filter is repeated in each loop of the private overload, and only
            // these rows are marked synchronized or given an error message below.
            List<BxMobileLMSDataSet.MobilePickingDataRow> rowsToSync = mobilePickingRows
                .Where(r => !r.IsFailed && !r.IsSynchronized && (r.ManageBatchNumbersTrans || r.ManageSerialNumbersTrans)).ToList();

            // Serials without number that a pick list allocated are committed, so allocated stock counts.
            List<BxMobileLMSDataSet.SerialNumberQuantitiesRow> serialQtys = BxMobileLMSBOFactoryImpl.Me.GetWarehouseItems(myTransaction).GetStockForEmptySerialItem(
                warehouseCode, rowsToSync.Where(r => r.ManageSerialNumbersTrans).Select(r => r.ItemCode).Distinct().ToList(), true, branchId);
            // Bin locations of those serials, looked up by their MDAbsEntrySBO values. The private
            // overload reads this per item code: the key holds the MDAbsEntrySBO and the serial
            // number, and the value holds the bin and an optional type*entry owner.
            BxDictionary<string, BxDictionary<Tuple<int, string>, Tuple<int, string>>> serialsOnBins = BxMobileLMSBOFactoryImpl.Me.GetSerialNumbers(myTransaction)
                .GetBinLocationsForPickingSerials(serialQtys.Select(q => q.MDAbsEntrySBO).Distinct().ToList());
            // The private overload fills this with the MDAbsEntrySBO of each serial without number
            // it takes, together with the picked serial number to give it.
            var emptySerials = new BxDictionary<int, string>();
            try
            {
                // The overload removes taken entries from serialQtys and serialsOnBins, so one
                // serial is not handed to two picked units.
                SetBaseDocAllocations(ref emptySerials, ref serialQtys, ref serialsOnBins);
            }
            catch (Exception ex)
            {
                // The private overload marks the row it failed on. Only such rows among rowsToSync
                // get the message and are written back before the error is rethrown, with its
                // stack kept by throw.
                foreach (BxMobileLMSDataSet.MobilePickingDataRow row in rowsToSync.Where(r => r.IsFailed))
                {
                    row.ErrorMessage = ex.Message;
                    myTransaction.UpdateDataRow(row);
                }
                throw;
            }

            // Runs only after the overload returned without error, so serials without number get
            // their numbers only when the whole set of documents went through.
            BxMobileLMSBOFactoryImpl.Me.GetSerialNumbers(myTransaction).UpdateEmptySerials(emptySerials);
            // Every row passed to the overload is marked. This includes rows the overload skipped
            // because their bin and batch or serial matched what was recorded, and rows of base
            // types it does not handle.
            foreach (BxMobileLMSDataSet.MobilePickingDataRow row in rowsToSync)
            {
                row.IsSynchronized = true;
                myTransaction.UpdateDataRow(row);
            }
        }

        /// <summary>
        /// Reloads the given pick list lines (AbsEntry, line number) into the shared line cache, in place of
        /// what it held for them.
        /// </summary>
        private void RefreshPickListLinesCache(List<Tuple<int, int>> pickListLines)
        {
            // Tuple equality compares the items, so Contains matches the pairs by value. The lines
            // are removed first so that AddRange does not leave two copies of a line in the cache.
            PickListLinesCache.RemoveAll(l => pickListLines.Contains(Tuple.Create(l.AbsoluteEntrySBO, l.LineNumberSBO)));
            // GetForDocEntries is given the distinct AbsEntries and 0. Its result is filtered back
            // to the requested pairs, so cached lines of the same pick lists that were not asked
            // for keep their cached state.
            PickListLinesCache.AddRange(BxMobileLMSBOFactoryImpl.Me.GetPickListLines(myTransaction).GetForDocEntries(pickListLines.Select(l => l.Item1).Distinct().ToList(), 0)
                .Where(l => pickListLines.Contains(Tuple.Create(l.AbsoluteEntrySBO, l.LineNumberSBO))));
        }

        /// <summary>The type of the base document of the row's pick list line, from the line cache.</summary>
        private BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum GetPickListBaseType(BxMobileLMSDataSet.MobilePickingDataRow mobilePickingRow)
        {
            // First throws when the cache holds no line for the row, so RefreshPickListLinesCache
            // must have loaded the row's line beforehand, as the private SetBaseDocAllocations
            // does.
            return BxMobileLMSDataSet.VVPickListBaseObjectType.ToEnum(PickListLinesCache.First(l => l.AbsoluteEntrySBO == mobilePickingRow.PickListAbsEntry
                && l.LineNumberSBO == mobilePickingRow.PickListLineNumber).BaseObjectSBO);
        }

        /// <summary>The position of each line of the loaded pick list by its line number.</summary>
        private BxDictionary<int, int> GetLineNumberToIndexMapping(PickLists pickList)
        {
            // Example: lines numbered 0, 3 and 7 map to positions 0, 1 and 2. A repeated line
            // number would keep its last position, and the loop leaves the list's current line on
            // its last line.
            var mapping = new BxDictionary<int, int>();
            for (int i = 0; i < pickList.Lines.Count; i++)
            {
                pickList.Lines.SetCurrentLine(i);
                mapping[pickList.Lines.LineNumber] = i;
            }
            return mapping;
        }

        /// <summary>Puts the row's serial onto the base document line of the row, found through the index cache.</summary>
        private void UpdateBaseDocumentSerialIfNeeded(COMObjRef<Documents> baseDocument)
        {
            string idxKey = BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType) + "*" + myMPRow.SalesOrderDocEntry + "*" + myMPRow.SalesOrderLineNumber;
            // A base line missing from the cache is passed over without error, and the document
            // stays unchanged for this row.
            if (!BaseDocIdxForBaseDocDataCache.ContainsKey(idxKey))
                return;
            // The cached value is the line's position, which SetCurrentLine needs, not its
            // LineNum.
            baseDocument.Obj.Lines.SetCurrentLine(BaseDocIdxForBaseDocDataCache[idxKey]);
            SetBaseDocSerial(baseDocument.Obj.Lines.SerialNumbers);
        }

        /// <summary>Puts the row's serial onto the line of the transfer request with the row's base line number.</summary>
        private void UpdateBaseTransferRequestSerialIfNeeded(COMObjRef<StockTransfer> stockTransferRequest)
        {
            // Transfer request lines are matched by LineNum against the row's SalesOrderLineNumber
            // in a linear scan; with no match, nothing is written.
            for (int i = 0; i < stockTransferRequest.Obj.Lines.Count; i++)
            {
                stockTransferRequest.Obj.Lines.SetCurrentLine(i);
                if (stockTransferRequest.Obj.Lines.LineNum != myMPRow.SalesOrderLineNumber)
                    continue;
                SetBaseDocSerial(stockTransferRequest.Obj.Lines.SerialNumbers);
                return;
            }
        }

        /// <summary>Puts the row's serial onto the line of the production order with the row's base line number.</summary>
        private void UpdateBaseProductionOrderSerialIfNeeded(COMObjRef<ProductionOrders> productionOrder)
        {
            // Production order lines are matched by LineNumber; the first matching line receives
            // the serial and the scan stops.
            for (int i = 0; i < productionOrder.Obj.Lines.Count; i++)
            {
                productionOrder.Obj.Lines.SetCurrentLine(i);
                if (productionOrder.Obj.Lines.LineNumber != myMPRow.SalesOrderLineNumber)
                    continue;
                SetBaseDocSerial(productionOrder.Obj.Lines.SerialNumbers);
                return;
            }
        }

        /// <summary>
        /// Puts the row's serial (its system number and the picked serial number) onto the base line's serials
        /// unless it is there already: in place of the serial recorded on the row, else on the first empty
        /// serial line, else on a new one.
        /// </summary>
        private void SetBaseDocSerial(SerialNumbers serials)
        {
            // Position of the serial line to overwrite, or -1 while none is chosen.
            int target = -1;
            for (int i = 0; i < serials.Count; i++)
            {
                serials.SetCurrentLine(i);
                // A line that already carries the row's system serial number means nothing needs
                // writing, even if a target was chosen on an earlier line.
                if (serials.SystemSerialNumber == myMPRow.SystemSerialNumber)
                    return;
                // A line holding the serial recorded on the row is taken whenever it is seen, so
                // it wins over an earlier empty line. An empty line, with no system number and no
                // internal number, is only taken while no target exists. Example: lines [empty, A]
                // with RecSerialNumber A give target 1.
                bool isRecorded = !BxCoreUtility.IsEmpty(myMPRow.RecSerialNumber) && serials.InternalSerialNumber == myMPRow.RecSerialNumber;
                if (isRecorded || (target < 0 && serials.SystemSerialNumber == 0 && BxCoreUtility.IsEmpty(serials.InternalSerialNumber)))
                    target = i;
            }

            // Without a target, Add appends a serial line for the two assignments below.
            if (target >= 0)
                serials.SetCurrentLine(target);
            else
                serials.Add();
            // The picked serial number goes into InternalSerialNumber next to the system number
            // taken from the stock of serials.
            serials.SystemSerialNumber = myMPRow.SystemSerialNumber;
            serials.InternalSerialNumber = myMPRow.SerialNumber;
        }

        /// <summary>
        /// Sets the mobile picking rows with the given codes failed; the public entry records them with the
        /// error.
        /// </summary>
        private void SetMobilePickingError(List<string> mobilePickingCodes)
        {
            // Only IsFailed changes here. The public method's catch fills ErrorMessage and writes
            // the row when it is among the rows being synchronized.
            foreach (BxMobileLMSDataSet.MobilePickingDataRow row in myMPTable.Where(r => mobilePickingCodes.Contains(r.Code)))
                row.IsFailed = true;
        }

        /// <summary>The quantity of the batch allocated on the pick list line at the position.</summary>
        private double GetAllocatedBatchQtyForPickListLine(COMObjRef<PickLists> pickList, int lineIndex, string batchNumber)
        {
            // Moves the pick list's current line as a side effect.
            pickList.Obj.Lines.SetCurrentLine(lineIndex);
            BatchNumbers batches = pickList.Obj.Lines.BatchNumbers;
            // Several batch lines can carry the same batch number, so their quantities are summed.
            // For example, B1 2, B2 1 and B1 3 give 5 for B1.
            double quantity = 0;
            for (int i = 0; i < batches.Count; i++)
            {
                batches.SetCurrentLine(i);
                if (batches.BatchNumber == batchNumber)
                    quantity += batches.Quantity;
            }
            return quantity;
        }

        /// <summary>
        /// The quantity allocated on bins of the pick list line at the position for the batch or serial line
        /// with the given index (none for a null index).
        /// </summary>
        private double GetAllocatedBinQtyForPickListLine(COMObjRef<PickLists> pickList, int lineIndex, int serialAndBatchBaseLine)
        {
            // Like the batch sum, this changes the current line of the pick list.
            pickList.Obj.Lines.SetCurrentLine(lineIndex);
            DocumentLinesBinAllocations bins = pickList.Obj.Lines.BinAllocations;
            double quantity = 0;
            for (int i = 0; i < bins.Count; i++)
            {
                bins.SetCurrentLine(i);
                if (bins.SerialAndBatchNumbersBaseLine == serialAndBatchBaseLine)
                    quantity += bins.Quantity;
            }
            return quantity;
        }

        /// <summary>The index of the batch among the batches of the current pick list line, or NULL_Int.</summary>
        private int GetBatchBaseLine(string batchNumber)
        {
            // Reads myPLLBatchNums, so the current pick list line's batches must already be stored
            // in that field. The cursor is left on the matching batch line or on the last one.
            for (int i = 0; i < myPLLBatchNums.Count; i++)
            {
                myPLLBatchNums.SetCurrentLine(i);
                if (myPLLBatchNums.BatchNumber == batchNumber)
                    return i;
            }
            // NULL_Int marks a batch that is absent from the line. A returned position is the
            // value that SerialAndBatchNumbersBaseLine is compared to in
            // GetAllocatedBinQtyForPickListLine.
            return BxCoreUtility.NULL_Int;
        }

        /// <summary>
        /// Works in three passes. It gathers the distinct pick list lines of the rows to handle and
        /// refreshes the line cache, then loads each base document and released pick list to fill
        /// the two line index caches, then groups the rows by base type and document and writes and
        /// saves each document. The three ref arguments are consumed or filled in place as serials
        /// are taken.
        /// </summary>
        private void SetBaseDocAllocations(ref BxDictionary<int, string> emptySerials, ref List<BxMobileLMSDataSet.SerialNumberQuantitiesRow> serialQtys, ref BxDictionary<string, BxDictionary<Tuple<int, string>, Tuple<int, string>>> serialsOnBins)
        {
            try
            {
                // Both caches are cleared on each call, so positions from an earlier call are not
                // reused.
                BaseDocIdxForBaseDocDataCache.Clear();
                PickListIdxForBaseDocDataCache.Clear();

                // Distinct (AbsEntry, line number) pairs of the rows to handle; Any keeps each
                // pair once even when many rows pick from the same line.
                var pickListLines = new List<Tuple<int, int>>();

                // Same filters as the public method, so the pairs come from the same rows it later
                // marks synchronized.
                foreach (BxMobileLMSDataSet.MobilePickingDataRow mp in myMPTable)
                {
                    if (mp.IsFailed || mp.IsSynchronized)
                        continue;
                    if (!mp.ManageBatchNumbersTrans && !mp.ManageSerialNumbersTrans)
                        continue;

                    if (pickListLines.Any(t => t.Item1 == mp.PickListAbsEntry && t.Item2 == mp.PickListLineNumber))
                        continue;

                    pickListLines.Add(Tuple.Create(mp.PickListAbsEntry, mp.PickListLineNumber));
                }

                // Must run before GetPickListBaseType below, which fails for a row whose line is
                // not in the cache.
                RefreshPickListLinesCache(pickListLines);

                // These lists make sure each base document and each pick list is loaded from the
                // DI API only once per base type, however many picking rows point at it.
                var loadedBaseDocs = new List<Tuple<BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum, int>>();
                var loadedPickLists = new List<Tuple<BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum, int>>();
                var mps = new List<BxMobileLMSDataSet.MobilePickingDataRow>();
                var itemCodes = new List<string>();
                // Second pass over the same rows, now that their pick list lines are cached.
                foreach (var mp in myMPTable)
                {
                    if (mp.IsFailed || mp.IsSynchronized)
                        continue;
                    if (!mp.ManageBatchNumbersTrans && !mp.ManageSerialNumbersTrans)
                        continue;

                    var documentType = GetPickListBaseType(mp);

                    // mps keeps the rows in table order and is the input of the grouping below.
                    mps.Add(mp);

                    if (!itemCodes.Contains(mp.ItemCode))
                        itemCodes.Add(mp.ItemCode);

                    // The document is loaded as a sales order when the type is SaleOrders and as
                    // an invoice for every other type.
                    if (!loadedBaseDocs.Contains(Tuple.Create(documentType, mp.SalesOrderDocEntry)))
                    {
                        using (var baseDoc = documentType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.SaleOrders
                                                                                        ? new COMObjRef<Documents>(myTransaction, BoObjectTypes.oOrders)
                                                                                        : new COMObjRef<Documents>(myTransaction, BoObjectTypes.oInvoices))
                        {
                            baseDoc.Obj.GetByKey(mp.SalesOrderDocEntry);
                            for (int i = 0; i < baseDoc.Obj.Lines.Count; i++)
                            {
                                baseDoc.Obj.Lines.SetCurrentLine(i);

                                // Key layout is type*DocEntry*LineNum, which
                                // UpdateBaseDocumentSerialIfNeeded reads back; the value is the
                                // line's position. A key seen before keeps its first position.
                                var key = BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(documentType) + "*" + baseDoc.Obj.Lines.DocEntry + "*" + baseDoc.Obj.Lines.LineNum;
                                if (BaseDocIdxForBaseDocDataCache.ContainsKey(key))
                                    continue;

                                BaseDocIdxForBaseDocDataCache.Add(key, i);
                            }

                            loadedBaseDocs.Add(Tuple.Create(documentType, mp.SalesOrderDocEntry));
                        }
                    }

                    // Keyed by base type as well as AbsEntry, so a pick list whose rows lead to
                    // two base types is read once for each type.
                    if (!loadedPickLists.Contains(Tuple.Create(documentType, mp.PickListAbsEntry)))
                    {
                        using (var pickListForBasedoc = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists))
                        {
                            // The released allocation view is read, and its lines are keyed by the
                            // type, the base entry and the row they come from (OrderEntry,
                            // OrderRowID). This maps a base line to its pick list line position.
                            pickListForBasedoc.Obj.GetReleasedAllocation(mp.PickListAbsEntry);

                            for (int i = 0; i < pickListForBasedoc.Obj.Lines.Count; i++)
                            {
                                pickListForBasedoc.Obj.Lines.SetCurrentLine(i);

                                var key = BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(documentType) + "*" + pickListForBasedoc.Obj.Lines.OrderEntry + "*" + pickListForBasedoc.Obj.Lines.OrderRowID;
                                if (PickListIdxForBaseDocDataCache.ContainsKey(key))
                                    continue;

                                PickListIdxForBaseDocDataCache.Add(key, i);
                            }

                            loadedPickLists.Add(Tuple.Create(documentType, mp.PickListAbsEntry));

                        } //Using pickListForBasedoc
                    }
                }

                //1434604 Added query for allocation and set index
                var itemsDt = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction).QueryByItemCodes(itemCodes);

                // Groups by a type*DocEntry string. GroupBy keeps the order in which each key
                // first appears, and the table order of the rows within a group.
                // GetPickListBaseType is called again for each row, so the cache must still hold
                // the rows' lines.
                var baseDocGroups = mps.GroupBy(p => BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(GetPickListBaseType(p)) + "*" + p.SalesOrderDocEntry,
                                            (key, rows) => new
                                            {
                                                BaseDoc = key,
                                                PickingRows = rows
                                            });
                foreach (var group in baseDocGroups)
                {
                    // The key is split back into its parts. For a key made of the type's number
                    // followed by *120, the type comes from the first part and 120 is the entry
                    // loaded below.
                    myPLLType = BxMobileLMSDataSet.VVPickListBaseObjectType.ToEnum(int.Parse(group.BaseDoc.Split(new char[] { '*' })[0]));
                    var baseDocEntry = int.Parse(group.BaseDoc.Split(new char[] { '*' })[1]);
                    // Set once any row of the group sends the document through an updater, so a
                    // group that changes nothing is not saved.
                    var toSaveBaseDoc = false;
                    // Only sales orders, invoices, transfer requests and production orders are
                    // handled. A group of any other type passes through all the branches unchanged
                    // and is not saved.
                    if (myPLLType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.SaleOrders
                     || myPLLType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.Invoices)
                    {
                        using (var baseDoc = myPLLType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.SaleOrders
                                                             ? new COMObjRef<Documents>(myTransaction, BoObjectTypes.oOrders)
                                                             : new COMObjRef<Documents>(myTransaction, BoObjectTypes.oInvoices))
                        {
                            baseDoc.Obj.GetByKey(baseDocEntry);
                            // Two views of the same pick list: its released allocation and the
                            // list as loaded by GetByKey. Each view gets its own line number map
                            // in the fields for the batch updater.
                            using (var pickListReleased = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists))
                            using (var pickListPicked = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists))
                            {
                                // Pick lists are reloaded only when a row names a different
                                // AbsEntry from the row before. Consecutive rows of one pick list
                                // share one load, while rows that alternate between pick lists
                                // cause a reload each time.
                                int lastPickListAbsEntryDone = 0;
                                foreach (BxMobileLMSDataSet.MobilePickingDataRow pickingRow in group.PickingRows)
                                {
                                    if (pickingRow.IsFailed || pickingRow.IsSynchronized)
                                        continue;
                                    if (!pickingRow.ManageBatchNumbersTrans && !pickingRow.ManageSerialNumbersTrans)
                                        continue;

                                    // Stored in the field before any helper runs, because the
                                    // batch and serial helpers and the catch below read myMPRow.
                                    myMPRow = pickingRow;
                                    var pickListAbsEntry = myMPRow.PickListAbsEntry;
                                    //1434604 Added query for allocation and set index
                                    if (pickListAbsEntry != lastPickListAbsEntryDone)
                                    {
                                        // GetReleasedAllocation and GetByKey fill the two objects
                                        // from the same AbsEntry, and the line maps are rebuilt
                                        // from them right away.
                                        pickListReleased.Obj.GetReleasedAllocation(pickListAbsEntry);
                                        pickListPicked.Obj.GetByKey(pickListAbsEntry);
                                        myPLLNumToIndexReleased = GetLineNumberToIndexMapping(pickListReleased.Obj);
                                        myPLLNumToIndexPicked = GetLineNumberToIndexMapping(pickListPicked.Obj);
                                        lastPickListAbsEntryDone = pickListAbsEntry;
                                    }

                                    // The item row comes from the second item query over the
                                    // collected codes.
                                    var itemRow = itemsDt.FindByItemCode(pickingRow.ItemCode);
                                    myMPRow.ItemName = itemRow.ItemNameSBO;
                                    // True when the item is issued primarily by base item
                                    // quantity. It is passed to the batch updater and is part of
                                    // the skip test below.
                                    bool isIssueByPrimByBase = (itemRow.IssuePrimarilyBySBO == BxMobileLMSDataSet.VVItemPrimaryIssueTypeEnum.BaseItemQty);

                                    //Set Batch or Serial Data                                    
                                    if (itemRow.ManageBatchNumbersSBO)
                                    {
                                        //1470861 update batches on picking 
                                        if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                         && myMPRow.RecBatchNumber == myMPRow.BatchNumber
                                         && isIssueByPrimByBase == true
                                         && myMPRow.BinInternalNumber > 0)
                                            continue;

                                        // Reached unless the row's bin and batch equal the
                                        // recorded ones, the item is issued by base quantity and
                                        // the bin number is positive; any one difference sends the
                                        // row through the updater. The document is marked for
                                        // saving whether or not the updater changed it.
                                        UpdateBaseDocumentBatchIfNeeded(baseDoc, isIssueByPrimByBase, pickListReleased, pickListPicked);
                                        toSaveBaseDoc = true;
                                        continue;
                                    }

                                    //ManageSerialNumbers
                                    if (itemRow.ManageSerialNumbersSBO)
                                    {
                                        // A serial row whose bin and serial equal the recorded
                                        // ones needs nothing, whatever the issue method.
                                        if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                         && myMPRow.RecSerialNumber == myMPRow.SerialNumber)
                                            continue;

                                        // One serial is taken per picked unit, and j counts whole
                                        // units, so a PickedQuantity of 3 runs the body three
                                        // times.
                                        for (int j = 0; j < myMPRow.PickedQuantity; j++)
                                        {
                                            //SBO: Fefo: Jump to next serial.
                                            BxMobileLMSDataSet.SerialNumberQuantitiesRow serialQty = String.IsNullOrEmpty(myMPRow.SerialNumber) ? null :
                                                serialQtys.FirstOrDefault(s => s.ItemCodeSBO == myMPRow.ItemCode && s.SerialNumberTrans == myMPRow.SerialNumber);
                                            // No stocked serial carries the picked number, so a
                                            // serial on the row's bin is looked for instead. The
                                            // first search wants one with the picked number and
                                            // the second one without a number; both accept only
                                            // entries that are not tied to a base document or are
                                            // tied to this group's type*entry.
                                            if (serialQty == null)
                                            {
                                                // A negative bin number is matched as bin 0.
                                                var binNum = myMPRow.BinInternalNumber < 0 ? 0 : myMPRow.BinInternalNumber;
                                                // When serialsOnBins is empty, both searches yield
                                                // the default pair and the unit ends in the shortage
                                                // error below.
                                                var serial = serialsOnBins.Count >= 1
                                                           ? serialsOnBins[myMPRow.ItemCode]
                                                                 .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                    && sob.Key.Item2 == myMPRow.SerialNumber
                                                                                    && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                        )
                                                           : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                                // A default KeyValuePair has a null key and a null
                                                // value, and Equals compares them field by field, so
                                                // this tests whether the first search found nothing.
                                                if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                    serial = serialsOnBins.Count >= 1
                                                           ? serialsOnBins[myMPRow.ItemCode]
                                                                 .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                    && System.String.IsNullOrEmpty(sob.Key.Item2)
                                                                                    && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                        )
                                                           : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                                if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                    serialQty = null;
                                                else
                                                {
                                                    // The serial's stock row is found by the
                                                    // MDAbsEntrySBO held in the entry's key.
                                                    serialQty = serialQtys.FirstOrDefault(s => s.MDAbsEntrySBO == serial.Key.Item1);
                                                    // Removing the entry keeps the same bin serial from
                                                    // being found again for the next unit or row.
                                                    serialsOnBins[myMPRow.ItemCode].Remove(serial.Key);
                                                }

                                                // Fails when neither search found a serial, when its
                                                // MDAbsEntrySBO is not in serialQtys, or when that
                                                // serial was already taken for another picked
                                                // serial. The message names the item.
                                                if (serialQty == null || emptySerials.ContainsKey(serialQty.MDAbsEntrySBO))
                                                {
                                                    throw new Exception(String.Format("Not enough serial quantity for item {0}", myMPRow.ItemCode));
                                                }

                                                // Records which serial without number gets which
                                                // picked number; the public method writes these
                                                // through UpdateEmptySerials.
                                                emptySerials.Add(serialQty.MDAbsEntrySBO, myMPRow.SerialNumber);
                                            }

                                            //Update serial
                                            myMPRow.SystemSerialNumber = serialQty.SysNumberSBO;
                                            // SetBaseDocSerial writes the row's system serial
                                            // number, set just above, and also compares it against
                                            // the base line's serials.
                                            UpdateBaseDocumentSerialIfNeeded(baseDoc);
                                            toSaveBaseDoc = true;

                                            //remove serial from list
                                            serialQtys.Remove(serialQty);
                                        }

                                        continue;
                                    }

                                } //foreach MobilePicking(SaleOrder)

                            } //Using PickListForBasedoc

                            //Save Doc
                            if (!toSaveBaseDoc)
                                continue;

                            // The Update call is timed, and the duration is passed to
                            // LogDiApiCallIfNeeded with the document entry.
                            DateTime updateStart = System.DateTime.Now;
                            int returnCode = baseDoc.Obj.Update();
                            TimeSpan updateDuration = System.DateTime.Now - updateStart;
                            BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).LogDiApiCallIfNeeded(String.Format("PickList BaseDoc Update() for BaseDoc={0}", baseDocEntry), updateDuration);

                            // A return code of 0 means Update succeeded and the next group
                            // follows; continue inside the using blocks still disposes the COM
                            // objects.
                            if (returnCode == 0)
                                continue;

                            // The DI API error text is read from the transaction's company and
                            // prefixed with ***SBO***. The catch below then marks myMPRow, the
                            // last row this group handled, as failed.
                            throw new Exception("***SBO***" + ((BxSBODITransaction)myTransaction).Company.GetLastErrorDescription());

                        } //Using Ord

                    }
                    else if (myPLLType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.InventoryTransferRequest)
                    {
                        // Transfer requests are changed through
                        // UpdateBaseTransferRequestBatchIfNeeded and the serial helper; no pick
                        // list objects are loaded in this branch.
                        using (var stockTransferRequest = new COMObjRef<StockTransfer>(this.myTransaction, BoObjectTypes.oInventoryTransferRequest))
                        {
                            stockTransferRequest.Obj.GetByKey(baseDocEntry);
                            foreach (BxMobileLMSDataSet.MobilePickingDataRow pickingRow in group.PickingRows)
                            {
                                if (pickingRow.IsFailed || pickingRow.IsSynchronized)
                                    continue;
                                if (!pickingRow.ManageBatchNumbersTrans && !pickingRow.ManageSerialNumbersTrans)
                                    continue;

                                myMPRow = pickingRow;

                                var itemRow = itemsDt.FindByItemCode(pickingRow.ItemCode);
                                myMPRow.ItemName = itemRow.ItemNameSBO;
                                bool isIssueByPrimByBase = (itemRow.IssuePrimarilyBySBO == BxMobileLMSDataSet.VVItemPrimaryIssueTypeEnum.BaseItemQty);

                                if (itemRow.ManageBatchNumbersSBO)
                                {
                                    //1470861 update batches on picking 
                                    if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                     && myMPRow.RecBatchNumber == myMPRow.BatchNumber
                                     && isIssueByPrimByBase == true
                                     && myMPRow.BinInternalNumber > 0)
                                        continue;

                                    // Same skip rule as for orders; here the batch updater gets
                                    // only the request and the issue flag.
                                    UpdateBaseTransferRequestBatchIfNeeded(stockTransferRequest, isIssueByPrimByBase);
                                    toSaveBaseDoc = true;
                                    continue;
                                }

                                //ManageSerialNumbers
                                if (itemRow.ManageSerialNumbersSBO)
                                {
                                    if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                     && myMPRow.RecSerialNumber == myMPRow.SerialNumber)
                                        continue;

                                    // Serial selection mirrors the order branch: a stocked serial
                                    // with the picked number first, otherwise a serial on the
                                    // row's bin, with the same shortage error.
                                    for (int j = 0; j < myMPRow.PickedQuantity; j++)
                                    {
                                        //SBO: Fefo: Jump to next serial.
                                        BxMobileLMSDataSet.SerialNumberQuantitiesRow serialQty = String.IsNullOrEmpty(myMPRow.SerialNumber) ? null :
                                            serialQtys.FirstOrDefault(s => s.ItemCodeSBO == myMPRow.ItemCode && s.SerialNumberTrans == myMPRow.SerialNumber);
                                        if (serialQty == null)
                                        {
                                            var binNum = myMPRow.BinInternalNumber < 0 ? 0 : myMPRow.BinInternalNumber;
                                            var serial = serialsOnBins.Count >= 1
                                                       ? serialsOnBins[myMPRow.ItemCode]
                                                             .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                && sob.Key.Item2 == myMPRow.SerialNumber
                                                                                && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                    )
                                                       : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                            if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                serial = serialsOnBins.Count >= 1
                                                       ? serialsOnBins[myMPRow.ItemCode]
                                                             .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                && System.String.IsNullOrEmpty(sob.Key.Item2)
                                                                                && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                    )
                                                       : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                            if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                serialQty = null;
                                            else
                                            {
                                                serialQty = serialQtys.FirstOrDefault(s => s.MDAbsEntrySBO == serial.Key.Item1);
                                                serialsOnBins[myMPRow.ItemCode].Remove(serial.Key);
                                            }

                                            if (serialQty == null || emptySerials.ContainsKey(serialQty.MDAbsEntrySBO))
                                            {
                                                throw new Exception(String.Format("Not enough serial quantity for item {0}", myMPRow.ItemCode));
                                            }

                                            // emptySerials is shared by all branches, so each
                                            // serial without number can be claimed once in the
                                            // whole call.
                                            emptySerials.Add(serialQty.MDAbsEntrySBO, myMPRow.SerialNumber);
                                        }

                                        //Update serial
                                        myMPRow.SystemSerialNumber = serialQty.SysNumberSBO;
                                        // Writes the serial onto the request line whose LineNum
                                        // equals the row's SalesOrderLineNumber.
                                        this.UpdateBaseTransferRequestSerialIfNeeded(stockTransferRequest);
                                        toSaveBaseDoc = true;

                                        //remove serial from list
                                        serialQtys.Remove(serialQty);
                                    }
                                }

                            } //foreach MobilePicking(StockTransfer)	

                            //Save Doc
                            if (!toSaveBaseDoc)
                                continue;

                            DateTime updateStart = System.DateTime.Now;
                            // Each request is saved once after all its rows, with the same timing
                            // log and error handling as in the order branch.
                            int returnCode = stockTransferRequest.Obj.Update();
                            TimeSpan updateDuration = System.DateTime.Now - updateStart;
                            BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).LogDiApiCallIfNeeded(String.Format("PickList BaseDoc Update() for BaseDoc={0}", baseDocEntry), updateDuration);

                            if (returnCode == 0)
                                continue;

                            throw new Exception("***SBO***" + ((BxSBODITransaction)myTransaction).Company.GetLastErrorDescription());

                        }//using StockTransfer

                    } //InventoryTransferRequest 
                    else if (myPLLType == BxMobileLMSDataSet.VVPickListBaseObjectTypeEnum.ProductionOrder)
                    {
                        //Update batch/Sn into order 
                        using (var productionOrder = new COMObjRef<ProductionOrders>(myTransaction, BoObjectTypes.oProductionOrders))
                        {
                            // Production orders use the same row filters, skip rules and serial
                            // selection; their lines are matched by LineNumber.
                            productionOrder.Obj.GetByKey(baseDocEntry);
                            foreach (BxMobileLMSDataSet.MobilePickingDataRow pickingRow in group.PickingRows)
                            {
                                if (pickingRow.IsFailed || pickingRow.IsSynchronized)
                                    continue;
                                if (!pickingRow.ManageBatchNumbersTrans && !pickingRow.ManageSerialNumbersTrans)
                                    continue;

                                myMPRow = pickingRow;

                                var itemRow = itemsDt.FindByItemCode(pickingRow.ItemCode);
                                myMPRow.ItemName = itemRow.ItemNameSBO;
                                bool isIssueByPrimByBase = (itemRow.IssuePrimarilyBySBO == BxMobileLMSDataSet.VVItemPrimaryIssueTypeEnum.BaseItemQty);

                                if (itemRow.ManageBatchNumbersSBO)
                                {
                                    //1470861 update batches on picking 
                                    if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                     && myMPRow.RecBatchNumber == myMPRow.BatchNumber
                                     && isIssueByPrimByBase == true
                                     && myMPRow.BinInternalNumber > 0)
                                        continue;

                                    //Update Batch
                                    UpdateBaseProductionOrderBatchIfNeeded(productionOrder, isIssueByPrimByBase);
                                    toSaveBaseDoc = true;
                                    continue;
                                }

                                //ManageSerialNumbers
                                if (itemRow.ManageSerialNumbersSBO)
                                {
                                    if (myMPRow.RecBinInternalNumber == myMPRow.BinInternalNumber
                                     && myMPRow.RecSerialNumber == myMPRow.SerialNumber)
                                        continue;

                                    // Units are counted as in the other branches, and each taken
                                    // serial leaves serialQtys once it is written.
                                    for (int j = 0; j < myMPRow.PickedQuantity; j++)
                                    {
                                        //SBO: Fefo: Jump to next serial.
                                        var serialQty = String.IsNullOrEmpty(myMPRow.SerialNumber) ? null :
                                            serialQtys.FirstOrDefault(s => s.ItemCodeSBO == myMPRow.ItemCode && s.SerialNumberTrans == myMPRow.SerialNumber);
                                        if (serialQty == null)
                                        {
                                            var binNum = myMPRow.BinInternalNumber < 0 ? 0 : myMPRow.BinInternalNumber;
                                            var serial = serialsOnBins.Count >= 1
                                                       ? serialsOnBins[myMPRow.ItemCode]
                                                             .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                && sob.Key.Item2 == myMPRow.SerialNumber
                                                                                && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                    )
                                                       : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                            if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                serial = serialsOnBins.Count >= 1
                                                       ? serialsOnBins[myMPRow.ItemCode]
                                                             .FirstOrDefault(sob => sob.Value.Item1 == binNum
                                                                                && System.String.IsNullOrEmpty(sob.Key.Item2)
                                                                                && (String.IsNullOrEmpty(sob.Value.Item2) || sob.Value.Item2 == String.Format("{0}*{1}", BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType), baseDocEntry))
                                                                                    )
                                                       : default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>);

                                            if (serial.Equals(default(KeyValuePair<Tuple<int, string>, Tuple<int, string>>)))
                                                serialQty = null;
                                            else
                                            {
                                                serialQty = serialQtys.FirstOrDefault(s => s.MDAbsEntrySBO == serial.Key.Item1);
                                                serialsOnBins[myMPRow.ItemCode].Remove(serial.Key);
                                            }

                                            if (serialQty == null || emptySerials.ContainsKey(serialQty.MDAbsEntrySBO))
                                            {
                                                throw new Exception(String.Format("Not enough serial quantity for item {0}", myMPRow.ItemCode));
                                            }

                                            emptySerials.Add(serialQty.MDAbsEntrySBO, myMPRow.SerialNumber);
                                        }

                                        //Update Serial
                                        myMPRow.SystemSerialNumber = serialQty.SysNumberSBO;
                                        UpdateBaseProductionOrderSerialIfNeeded(productionOrder);
                                        toSaveBaseDoc = true;

                                        //remove serial from list
                                        serialQtys.Remove(serialQty);
                                    }
                                }

                            } //foreach MobilePicking(ProductionOrder)

                            //Save Doc
                            if (!toSaveBaseDoc)
                                continue;

                            DateTime updateStart = System.DateTime.Now;
                            // Each production order is saved once, and any non-zero return code
                            // stops the whole run through the catch below.
                            int returnCode = productionOrder.Obj.Update();
                            TimeSpan updateDuration = System.DateTime.Now - updateStart;
                            BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).LogDiApiCallIfNeeded(String.Format("PickList BaseDoc Update() for BaseDoc={0}", baseDocEntry), updateDuration);

                            if (returnCode == 0)
                                continue;

                            throw new Exception("***SBO***" + ((BxSBODITransaction)myTransaction).Company.GetLastErrorDescription());

                        }//Using ProductionOrder

                    }//ProductionOrder

                } // baseDocGroups

            }//Try
            catch (Exception ex)
            {
                // Marks the row last made current as failed, so that the public method writes the
                // error message onto it.
                if (myMPRow != null)
                {
                    SetMobilePickingError(new List<string>(new string[] {myMPRow.Code}));
                }
                // throw without an operand keeps the original stack trace for the public method's
                // catch.
                throw;
            }
        }
    }
}
