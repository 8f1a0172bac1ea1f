/*
 * Keeps the batch lines of a pick list's base document and the sub-collections of the current pick
 * list line in step while one picked row (myMPRow) is processed. The bin and batch helpers look up
 * a line by bin or batch number on the current pick list line, then subtract, add or overwrite its
 * quantity, or fill a new line when none matches. SetCurrentLine and LoadPickList position myPLLs
 * and its batch, serial and bin collections on the pick list line named by myMPRow, through a
 * line-number-to-index map, so one of them must run before those helpers. The three
 * UpdateBase…BatchIfNeeded methods move the picked quantity on the base line from the recorded
 * batch to the row's batch through the matching SetBaseDocBatch overload. They then store, per row
 * code, the released allocation and, for bin rows, the picked allocation in the mySaved… fields.
 */
using BxMobileLMSDataSets;
using BxMobileLMSLocalization;
using SAPbobsCOM;
using BxDALInterfaces;
using BxDALforSBODIAPI;
using BxLibCore;

namespace BxMobileLMSBOImplementations 
{
    public partial class BoPickListsImpl 
    {
        #region Private Support Methods

        /// <summary>
        /// This method decreases Quantity of the specified line in bin allocation.
        /// </summary>
        /// <param name="binNumber">NUmber of the bin for which bin allocation was allocated.</param>
        /// <param name="serialAndBatchBaseLine">
        /// Serial and batch numbers base line; compared only for batch|serial transactions
        /// when it is not null.
        /// </param>
        /// <param name="quantity">Quantity to be issued.</param>
        /// <param name="issueByBatchSerial">if true then must consider serialAndBatchBaseLine.</param>
        private void DecreaseBinQty(int binNumber, int serialAndBatchBaseLine, double quantity, bool issueByBatchSerial) 
        {
            // A zero quantity changes nothing and leaves the bin allocation cursor where it was.
            if (quantity == 0)
                return;
            
            // The loop stops at the first matching line, which stays current afterwards. If no
            // line matches, no quantity changes and the cursor is left on the last line.
            for (int i = 0; i < myPLLBinAllocs.Count; i++) 
            {
                // BinAbsEntry, SerialAndBatchNumbersBaseLine and Quantity all read the current
                // line, so the cursor must move before each test.
                myPLLBinAllocs.SetCurrentLine(i);
                // A null serialAndBatchBaseLine, or a call that is not issuing by batch/serial, matches the
                // first line for the bin whatever its base line. Only that one line is reduced.
                if (myPLLBinAllocs.BinAbsEntry == binNumber && (!issueByBatchSerial || BxCoreUtility.IsNullInt(serialAndBatchBaseLine) || myPLLBinAllocs.SerialAndBatchNumbersBaseLine == serialAndBatchBaseLine)) 
                {
                    // Example: a line for bin 7 holding 5, decreased by 2, keeps 3. Nothing stops
                    // the result from going below zero.
                    myPLLBinAllocs.Quantity -= quantity;
                    return;
                }
            }
        }

        /// <summary>
        /// This method increases Quantity of the specified line in bin allocation.
        /// </summary>
        /// <param name="binNumber">NUmber of the bin for which bin allocation was allocated.</param>
        /// <param name="serialAndBatchBaseLine">
        /// Serial and batch numbers base line; compared only for batch|serial transactions
        /// when it is not null.
        /// </param>
        /// <param name="quantity">Quantity to be received.</param>
        /// <param name="restore">if true then quantity == recorded quantity</param>
        /// <param name="issueByBatchSerial">if true then must consider serialAndBatchBaseLine.</param>
        /// <param name="isNormalItem">if true then a missing bin allocation is always added</param>
        private void IncreaseBinQty(int binNumber, int serialAndBatchBaseLine, double quantity, bool restore, bool issueByBatchSerial, bool isNormalItem) 
        {
            // Restoring to zero is skipped entirely. A non-restore call with zero quantity still
            // runs, so it can add a new line holding 0.
            if (restore && quantity == 0)
                return;

            bool found = false;
            
            for (int i = 0; i < myPLLBinAllocs.Count; i++) 
            {
                myPLLBinAllocs.SetCurrentLine(i);
                if (myPLLBinAllocs.BinAbsEntry == binNumber && (!issueByBatchSerial || BxCoreUtility.IsNullInt(serialAndBatchBaseLine) || myPLLBinAllocs.SerialAndBatchNumbersBaseLine == serialAndBatchBaseLine)) 
                {
                    found = true;
                    // Restore overwrites the recorded quantity: a line holding 5, restored with 3,
                    // ends at 3. Otherwise 5 plus 3 gives 8.
                    if (restore) 
                    {
                        myPLLBinAllocs.Quantity = quantity;
                    } 
                    else 
                    {
                        myPLLBinAllocs.Quantity += quantity;
                    }
                    break;
                }
            }

            // if bin alocation already exists => we update its qty end are done
            // else we check if it must be added:
            // if it's standard item and should NOT issue by batch/serial
            // and if it is NOT itemcode entry (itemcode entries are coded with -1 in pkdLineNum
            if (!found && (isNormalItem || !issueByBatchSerial || serialAndBatchBaseLine >= 0)) 
            {
                // A failed search leaves the cursor on the last line. If that line has no bin yet
                // (BinAbsEntry <= 0), it is reused as the blank line. Otherwise Add appends a new
                // line, and the assignments below fill the current line.
                if (myPLLBinAllocs.Count > 0 && myPLLBinAllocs.BinAbsEntry > 0)
                    myPLLBinAllocs.Add();

                myPLLBinAllocs.BinAbsEntry = binNumber;
                myPLLBinAllocs.Quantity = quantity;
                // The base line is stored only for batch/serial issues with a real base line. In
                // every other case it is -1.
                myPLLBinAllocs.SerialAndBatchNumbersBaseLine = issueByBatchSerial ? (BxCoreUtility.IsNullInt(serialAndBatchBaseLine) ? -1 : serialAndBatchBaseLine) : -1;
            }
        }

        /// <summary>
        /// This method decreases Quantity of the specified line in batch numbers.
        /// </summary>
        /// <param name="batchNumber">number of the batch which must be decreased.</param>
        /// <param name="quantity">quantity to decrease by.</param>
        private void DecreaseBatchQty(string batchNumber, double quantity) {
            // A zero quantity changes nothing. Only the first line whose batch number matches
            // exactly is reduced. An unknown batch number is ignored.
            if (quantity == 0)
                return;
            
            // Batch numbers are compared with the string == operator, so the match is exact and
            // case-sensitive.
            for (int i = 0; i < myPLLBatchNums.Count; i++) {
                myPLLBatchNums.SetCurrentLine(i);
                if (myPLLBatchNums.BatchNumber == batchNumber) {
                    myPLLBatchNums.Quantity -= quantity;
                    return;
                }
            }
        }

        /// <summary>
        /// This method increases Quantity of the specified line in batch numbers.
        /// </summary>
        /// <param name="batchNumber">number of the batch in which quantity must be increased.</param>
        /// <param name="quantity">quantity to increase by.</param>
        /// <param name="restore">if true then not to sum quantity but rather set it.</param>
         private void IncreaseBatchQty(string batchNumber, double quantity, bool restore) {
             // Restoring to zero is skipped. A non-restore zero call only adds 0 to a matching
             // line.
             if (restore && quantity == 0)
                 return;

             bool found = false;
             
             for (int i = 0; i < myPLLBatchNums.Count; i++) {
                 myPLLBatchNums.SetCurrentLine(i);
                 if (myPLLBatchNums.BatchNumber == batchNumber) {
                     if (restore) {
                         myPLLBatchNums.Quantity = quantity;
                     } else {
                         myPLLBatchNums.Quantity += quantity;
                     }
                     found = true;
                     break;
                 }
             }

            // Only a positive quantity creates a line for a batch that is missing. A zero or
            // negative quantity for an unknown batch is dropped.
            if (!found && quantity > 0) {
                // The cursor is on the last line after the loop. If that line has an empty batch
                // number, it is filled in place; otherwise a new line is appended first.
                if (myPLLBatchNums.Count > 0 && !BxCoreUtility.IsEmpty(myPLLBatchNums.BatchNumber))
                    myPLLBatchNums.Add();

                myPLLBatchNums.BatchNumber = batchNumber;
                myPLLBatchNums.Quantity = quantity;
            }
         }

        /// <summary>
        /// Positions myPLLs on the pick list line of myMPRow.PickListLineNumber through the given
        /// line-number-to-index map. It then takes that line's batch, serial and bin collections
        /// into the myPLL… fields used by the Increase/Decrease helpers.
        /// </summary>
        private void SetCurrentLine(PickLists pickList, BxDictionary<int, int> pllNumToIndex) {
            myPLLs = pickList.Lines;
            pickList.Lines.SetCurrentLine(pllNumToIndex[myMPRow.PickListLineNumber]);
            myPLLs.SetCurrentLine(pllNumToIndex[myMPRow.PickListLineNumber]);
            // The sub-collections are read only after the cursor is set, so they belong to the
            // line of myMPRow.
            myPLLBatchNums = myPLLs.BatchNumbers;
            myPLLSerialNums = myPLLs.SerialNumbers;
            myPLLBinAllocs = myPLLs.BinAllocations;
        }

        /// <summary>
        /// Loads the released allocation or the picked pick list for myMPRow.PickListAbsEntry
        /// unless it is already loaded. When asked, it rebuilds the matching line map, then
        /// positions the current line through SetCurrentLine.
        /// </summary>
        private void LoadPickList(bool isReleased, PickLists pickList, bool updateLineNumberToIndex, bool firstLine) {
            // A released list with the same AbsoluteEntry is never fetched again. A picked list
            // with the same entry is fetched again only when firstLine is true, so the first row
            // always starts from stored data.
            bool alreadyLoaded = (isReleased && pickList.AbsoluteEntry == myMPRow.PickListAbsEntry);
            
            if(!isReleased && pickList.AbsoluteEntry == myMPRow.PickListAbsEntry && !firstLine)
                alreadyLoaded = true;
            
            if (!alreadyLoaded) 
            {
                if (isReleased) 
                {
                    pickList.GetReleasedAllocation(myMPRow.PickListAbsEntry);
                } 
                else 
                {
                    pickList.GetByKey(myMPRow.PickListAbsEntry);
                }
            }
            // The map must be rebuilt whenever a different pick list was loaded. Otherwise
            // SetCurrentLine indexes with a map from another list.
            if (updateLineNumberToIndex) 
            {
                if (isReleased) 
                {
                    myPLLNumToIndexReleased = GetLineNumberToIndexMapping(pickList);
                } 
                else 
                {
                    myPLLNumToIndexPicked = GetLineNumberToIndexMapping(pickList);
                }
                
            }
            // The map is chosen by isReleased, so it has to match the kind of list just loaded.
            SetCurrentLine(pickList, isReleased ? myPLLNumToIndexReleased : myPLLNumToIndexPicked);
        }

        /// <summary>
        /// For sales-type base documents, it finds the base line through
        /// BaseDocIdxForBaseDocDataCache and moves the picked batch quantity there. It then records
        /// the allocations of the released pick list and, for bin rows, the picked pick list. It
        /// relies on myPLLNumToIndexReleased and myPLLNumToIndexPicked already matching the two
        /// given lists.
        /// </summary>
        private void UpdateBaseDocumentBatchIfNeeded(COMObjRef<Documents> baseDocument, bool issueBySerialOrBatch, COMObjRef<PickLists> pickListReleased, COMObjRef<PickLists> pickListPicked)
        {
            string idxKey = BxMobileLMSDataSet.VVPickListBaseObjectType.ToInt(myPLLType) + "*" + myMPRow.SalesOrderDocEntry + "*" + myMPRow.SalesOrderLineNumber;
            // A key that is not cached gives -1, and then the base document is left unchanged and
            // no taken quantity is recorded.
            int baseDocIdx = BaseDocIdxForBaseDocDataCache.ContainsKey(idxKey) ? BaseDocIdxForBaseDocDataCache[idxKey] : -1;
            if (baseDocIdx >= 0) 
            {
                baseDocument.Obj.Lines.SetCurrentLine(baseDocIdx);
                BatchNumbers batchNums = baseDocument.Obj.Lines.BatchNumbers;
                double batchQtyTaken = 0;
                bool decrease = false, increase = false;
                // Flags for the first call: with no bin, decrease and increase both run. With a
                // bin but no batch/serial issue, only the increase runs. With batch/serial issue
                // and a bin, this block is skipped.
                if (!issueBySerialOrBatch || myMPRow.BinInternalNumber <= 0) 
                {
                    decrease = myMPRow.BinInternalNumber <= 0;
                    increase = true;
                    SetBaseDocBatch(idxKey, batchNums, ref batchQtyTaken, decrease, increase, pickListReleased);
                }
                // The second call gets the opposite flags, so each of the decrease and increase
                // steps runs at most once overall. After the no-bin case, both flags are false,
                // and the call returns at once.
                if (myMPRow.RecBatchNumber != myMPRow.BatchNumber) 
                {
                    SetBaseDocBatch(idxKey, batchNums, ref batchQtyTaken, !decrease, !increase, pickListReleased);
                }
                // The taken quantity is kept per row code for later use.
                myBaseDocBatchQtysTaken.Add(myMPRow.Code, batchQtyTaken);
            }
            // SetBaseDocBatch may have moved the released list's cursor to a cached index, so the
            // line of myMPRow is selected again before its allocations are read.
            SetCurrentLine(pickListReleased.Obj, myPLLNumToIndexReleased);
            // These are the released batch and bin quantities of the received batch, stored per
            // row code.
            mySavedRlsdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(pickListReleased, myPLLNumToIndexReleased[myMPRow.PickListLineNumber], myMPRow.RecBatchNumber));
            mySavedRlsdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(pickListReleased, myPLLNumToIndexReleased[myMPRow.PickListLineNumber], GetBatchBaseLine(myMPRow.RecBatchNumber)));

            // Picked-list figures are stored only for rows with a bin.
            if (myMPRow.BinInternalNumber > 0) 
            {
                SetCurrentLine(pickListPicked.Obj, myPLLNumToIndexPicked);
                mySavedPkdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(pickListPicked, myPLLNumToIndexPicked[myMPRow.PickListLineNumber], myMPRow.RecBatchNumber));
                mySavedPkdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(pickListPicked, myPLLNumToIndexPicked[myMPRow.PickListLineNumber], GetBatchBaseLine(myMPRow.RecBatchNumber)));
            }
        }

        /// <summary>
        /// Same flow as for sales-type documents, but for a production order. The base line is
        /// found by LineNumber instead of a cache, and this method loads both pick lists itself.
        /// </summary>
        private void UpdateBaseProductionOrderBatchIfNeeded(COMObjRef<ProductionOrders> baseDocument, bool issueBySerialOrBatch)
        {
            // Only the first line whose LineNumber equals SalesOrderLineNumber is handled. If none
            // matches, no taken quantity is recorded for the row.
            for (int i = 0; i < baseDocument.Obj.Lines.Count; i++) 
            {
                baseDocument.Obj.Lines.SetCurrentLine(i);

                //entries may not be in the same order as production order lines!
                if (baseDocument.Obj.Lines.LineNumber != myMPRow.SalesOrderLineNumber)
                    continue;

                BatchNumbers batchNums = baseDocument.Obj.Lines.BatchNumbers;
                double batchQtyTaken = 0;
                bool decrease = false, increase = false;
                // The flag choice matches UpdateBaseDocumentBatchIfNeeded: decrease and increase
                // each run at most once over the two calls.
                if (!issueBySerialOrBatch || myMPRow.BinInternalNumber <= 0) 
                {
                    decrease = myMPRow.BinInternalNumber <= 0;
                    increase = true;
                    SetBaseDocBatch(baseDocument, batchNums, ref batchQtyTaken, decrease, increase);
                }

                if (myMPRow.RecBatchNumber != myMPRow.BatchNumber) 
                {
                    SetBaseDocBatch(baseDocument, batchNums, ref batchQtyTaken, !decrease, !increase);
                }
                myBaseDocBatchQtysTaken.Add(myMPRow.Code, batchQtyTaken);
                break;
            }

            // Loads the released allocation and overwrites myPLLNumToIndexReleased, so later users
            // of that field see this list's map. The COM object is released at the end of the
            // using block.
            using (COMObjRef<PickLists> pickListReleased = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists)) 
            {
                pickListReleased.Obj.GetReleasedAllocation(myMPRow.PickListAbsEntry);
                myPLLNumToIndexReleased = GetLineNumberToIndexMapping(pickListReleased.Obj);
                SetCurrentLine(pickListReleased.Obj, myPLLNumToIndexReleased);
                mySavedRlsdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(
                                               pickListReleased,
                                               myPLLNumToIndexReleased[myMPRow.PickListLineNumber],
                                               myMPRow.RecBatchNumber));

                mySavedRlsdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(
                                                     pickListReleased,
                                                     myPLLNumToIndexReleased[myMPRow.PickListLineNumber],
                                                     GetBatchBaseLine(myMPRow.RecBatchNumber)));
            }

            // The picked list is loaded, and its map rebuilt, only for rows with a bin.
            if (myMPRow.BinInternalNumber > 0) 
            {
                using (COMObjRef<PickLists> pickListPicked = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists)) 
                {
                    pickListPicked.Obj.GetByKey(myMPRow.PickListAbsEntry);
                    myPLLNumToIndexPicked = GetLineNumberToIndexMapping(pickListPicked.Obj);
                    SetCurrentLine(pickListPicked.Obj, myPLLNumToIndexPicked); 
                    mySavedPkdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(
                                                  pickListPicked,
                                                  myPLLNumToIndexPicked[myMPRow.PickListLineNumber],
                                                  myMPRow.RecBatchNumber));
                    mySavedPkdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(
                                                        pickListPicked,
                                                        myPLLNumToIndexPicked[myMPRow.PickListLineNumber],
                                                        GetBatchBaseLine(myMPRow.RecBatchNumber)));
                }
            }
        }

        /// <summary>
        /// Same flow as for production orders, but the base is a stock transfer request, and its
        /// lines are matched by LineNum.
        /// </summary>
        private void UpdateBaseTransferRequestBatchIfNeeded(COMObjRef<StockTransfer> baseDocument, bool issueBySerialOrBatch)
        {
            for (int i = 0; i < baseDocument.Obj.Lines.Count; i++) 
            {
                baseDocument.Obj.Lines.SetCurrentLine(i);

                //entries may not be in the same order as stock transfer lines!
                if (baseDocument.Obj.Lines.LineNum != myMPRow.SalesOrderLineNumber)
                    continue;

                BatchNumbers batchNums = baseDocument.Obj.Lines.BatchNumbers;
                double batchQtyTaken = 0;
                bool decrease = false, increase = false;
                if (!issueBySerialOrBatch || myMPRow.BinInternalNumber <= 0) 
                {
                    decrease = myMPRow.BinInternalNumber <= 0;
                    increase = true;
                    SetBaseDocBatch(baseDocument, batchNums, ref batchQtyTaken, decrease, increase);
                }

                if (myMPRow.RecBatchNumber != myMPRow.BatchNumber) 
                {
                    SetBaseDocBatch(baseDocument, batchNums, ref batchQtyTaken, !decrease, !increase);
                }
                myBaseDocBatchQtysTaken.Add(myMPRow.Code, batchQtyTaken);
                break;
            }

            // Loads the released allocation into its own object and overwrites
            // myPLLNumToIndexReleased before reading the row's quantities.
            using (COMObjRef<PickLists> pickListReleased = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists)) 
            {
                pickListReleased.Obj.GetReleasedAllocation(myMPRow.PickListAbsEntry);
                myPLLNumToIndexReleased = GetLineNumberToIndexMapping(pickListReleased.Obj);
                SetCurrentLine(pickListReleased.Obj, myPLLNumToIndexReleased);
                mySavedRlsdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(
                                               pickListReleased,
                                               myPLLNumToIndexReleased[myMPRow.PickListLineNumber],
                                               myMPRow.RecBatchNumber));

                mySavedRlsdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(
                                                     pickListReleased,
                                                     myPLLNumToIndexReleased[myMPRow.PickListLineNumber],
                                                     GetBatchBaseLine(myMPRow.RecBatchNumber)));
            }

            // The picked pick list is read only for rows with a bin.
            if (myMPRow.BinInternalNumber > 0) 
            {
                using (COMObjRef<PickLists> pickListPicked = new COMObjRef<PickLists>(myTransaction, BoObjectTypes.oPickLists)) 
                {
                    pickListPicked.Obj.GetByKey(myMPRow.PickListAbsEntry);
                    myPLLNumToIndexPicked = GetLineNumberToIndexMapping(pickListPicked.Obj);
                    SetCurrentLine(pickListPicked.Obj, myPLLNumToIndexPicked);
                    mySavedPkdBatchRecQtys.Add(myMPRow.Code, GetAllocatedBatchQtyForPickListLine(
                                                  pickListPicked,
                                                  myPLLNumToIndexPicked[myMPRow.PickListLineNumber],
                                                  myMPRow.RecBatchNumber));
                    mySavedPkdBinRecQtysForBatch.Add(myMPRow.Code, GetAllocatedBinQtyForPickListLine(
                                                        pickListPicked,
                                                        myPLLNumToIndexPicked[myMPRow.PickListLineNumber],
                                                        GetBatchBaseLine(myMPRow.RecBatchNumber)));
                }
            }
        }

        /// <summary>
        /// Moves the picked quantity on a sales-type base line from the recorded batch to the row's
        /// batch. Any increase is capped by the picked plus released quantity of the cached pick
        /// list line for the same key.
        /// </summary>
        private void SetBaseDocBatch(string key, BatchNumbers batchNums, ref double batchQtyTaken, bool decrease, bool increase, COMObjRef<PickLists> pickList) 
        {
            if (!decrease && !increase)
                return;
            
            double pickedAndReleasedQty = 0;

            // When the key has no cached pick list index, pickedAndReleasedQty stays 0, so the increase
            // step can only add when nothing is taken yet and the quantity is zero or less.
            int pickListIdx = PickListIdxForBaseDocDataCache.ContainsKey(key) ? PickListIdxForBaseDocDataCache[key] : -1;

            // This moves the cursor of the given pick list's lines to the cached index, so callers
            // must select their own line again afterwards.
            if (pickListIdx >= 0) 
            {
                pickList.Obj.Lines.SetCurrentLine(pickListIdx);
                pickedAndReleasedQty = pickList.Obj.Lines.PickedQuantity + pickList.Obj.Lines.ReleasedQuantity;
            } 

            double taken = 0;
            // Every line with the recorded batch number is reduced, because the loop does not stop
            // at a match. taken then sums the quantities of all batch lines after the reduction.
            if (decrease) 
            {
                for (int i = 0; i < batchNums.Count; i++) {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber == myMPRow.RecBatchNumber) 
                    {
                        batchQtyTaken = myMPRow.PickedQuantity;
                        batchNums.Quantity -= batchQtyTaken;
                    }
                    taken += batchNums.Quantity;
                }
            }

            // When no decrease happened, or the recorded batch is missing, the full picked
            // quantity is used for the increase.
            if (batchQtyTaken == 0)
                batchQtyTaken = myMPRow.PickedQuantity;

            // Example: batches B1=10 and B2=4, with the recorded batch B1, the new batch B2, 3
            // picked and 14 picked plus released. The decrease gives B1=7 and taken=11. Then 11+3
            // <= 14, so B2 becomes 7.
            if (increase) 
            {
                bool found = false;
                for (int i = 0; i < batchNums.Count; i++) 
                {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber == myMPRow.BatchNumber) 
                    {
                        // When decrease is false, taken stays 0, so this only checks the picked
                        // quantity against pickedAndReleasedQty.
                        if (taken + batchQtyTaken <= pickedAndReleasedQty)
                        {
                            batchNums.Quantity += batchQtyTaken;
                        }
                        // found is set even when the cap blocks the addition, so no second line
                        // for the same batch is created.
                        found = true;
                        break;
                    }
                }

                if (!found) 
                {
                    // The same cap applies to a new line. If it is exceeded, the new batch is not
                    // added at all.
                    if (taken + batchQtyTaken <= pickedAndReleasedQty) 
                    {
                        // An empty current batch line is reused instead of appending another.
                        if (batchNums.Count > 0 && !BxCoreUtility.IsEmpty(batchNums.BatchNumber))
                            batchNums.Add();
                        batchNums.BatchNumber = myMPRow.BatchNumber;
                        batchNums.Quantity = batchQtyTaken;
                    }
                }
            }
        }

        /// <summary>
        /// Production order variant. The open quantity is PlannedQuantity minus IssuedQuantity of
        /// the current base line, which the caller has already selected.
        /// </summary>
        private void SetBaseDocBatch(COMObjRef<ProductionOrders> baseDocument, BatchNumbers batchNums, ref double batchQtyTaken, bool decrease, bool increase) 
        {
            if (!decrease && !increase)
                return;
            
            if (decrease) 
            {
                for (int i = 0; i < batchNums.Count; i++) {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber != myMPRow.RecBatchNumber)
                        continue;
                    batchQtyTaken = myMPRow.PickedQuantity;
                    // Example, open quantity 10: picking all 10 clears the batch to 0. For a batch
                    // holding 6 with 5 picked, 10-6=4 < 5, so it drops to 1. For a batch holding 3
                    // with 5 picked, 10-3=7 >= 5, so it stays 3.
                    if (batchQtyTaken == baseDocument.Obj.Lines.PlannedQuantity - baseDocument.Obj.Lines.IssuedQuantity) {
                        batchNums.Quantity = 0;
                    } else if (baseDocument.Obj.Lines.PlannedQuantity - baseDocument.Obj.Lines.IssuedQuantity - batchNums.Quantity < batchQtyTaken) {
                        // the quantity is just removed not set to 0 if there are some unreleased quantities left
                        batchNums.Quantity -= batchQtyTaken;
                    }
                    break;
                }
            }

            // The picked quantity is used when no decrease set a value.
            if (batchQtyTaken == 0)
                batchQtyTaken = myMPRow.PickedQuantity;

            if (increase) 
            {
                bool found = false;
                // taken is the total over all batch lines after any decrease and is used only as
                // the cap for an existing line.
                double taken = 0;
                for (int i = 0; i < batchNums.Count; i++) {
                    batchNums.SetCurrentLine(i);
                    taken += batchNums.Quantity;
                }

                for (int i = 0; i < batchNums.Count; i++) 
                {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber != myMPRow.BatchNumber)
                        continue;
                    // Picking the whole open quantity overwrites the line. Otherwise the addition
                    // happens only if the total stays within the open quantity. Example: open 10
                    // with B1=1 and B2=2 gives taken=3, and 5 picked into B2 gives 7.
                    if (batchQtyTaken == baseDocument.Obj.Lines.PlannedQuantity - baseDocument.Obj.Lines.IssuedQuantity) {
                        batchNums.Quantity = batchQtyTaken;
                    } else if (taken + batchQtyTaken <= baseDocument.Obj.Lines.PlannedQuantity - baseDocument.Obj.Lines.IssuedQuantity) {
                        batchNums.Quantity += batchQtyTaken;
                    }
                    found = true;
                    break;
                }

                // A missing batch is always added with the picked quantity, without the
                // open-quantity cap used for existing lines.
                if (found)
                    return;

                if (batchNums.Count > 0 && !BxCoreUtility.IsEmpty(batchNums.BatchNumber))
                    batchNums.Add();
                batchNums.BatchNumber = myMPRow.BatchNumber;
                batchNums.Quantity = batchQtyTaken;
            }
        }

        /// <summary>
        /// Stock transfer variant, the same as the production order one, but the open quantity is
        /// RemainingOpenInventoryQuantity of the current base line.
        /// </summary>
        private void SetBaseDocBatch(COMObjRef<StockTransfer> baseDocument, BatchNumbers batchNums, ref double batchQtyTaken, bool decrease, bool increase) 
        {
            if (!decrease && !increase)
                return;
            
            if (decrease) 
            {
                for (int i = 0; i < batchNums.Count; i++) 
                {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber != myMPRow.RecBatchNumber)
                        continue;
                    batchQtyTaken = myMPRow.PickedQuantity;
                    // Picking the whole remaining open quantity clears the batch. Otherwise it is
                    // reduced only when the other lines cannot cover the picked quantity. For
                    // example, with 10 open, a batch holding 6 and 5 picked, 10-6 < 5, so it
                    // becomes 1.
                    if (batchQtyTaken == baseDocument.Obj.Lines.RemainingOpenInventoryQuantity) 
                    {
                        batchNums.Quantity = 0;
                    } 
                    else if (baseDocument.Obj.Lines.RemainingOpenInventoryQuantity - batchNums.Quantity < batchQtyTaken) 
                    {
                        // the quantity is just removed not set to 0 if there are some unreleased quantities left
                        batchNums.Quantity -= batchQtyTaken;
                    }
                    break;
                }
            }

            if (batchQtyTaken == 0)
                batchQtyTaken = myMPRow.PickedQuantity;

            if (increase) 
            {
                bool found = false;
                double taken = 0;
                for (int i = 0; i < batchNums.Count; i++) 
                {
                    batchNums.SetCurrentLine(i);
                    taken += batchNums.Quantity;
                }

                for (int i = 0; i < batchNums.Count; i++) 
                {
                    batchNums.SetCurrentLine(i);
                    if (batchNums.BatchNumber != myMPRow.BatchNumber)
                        continue;
                    // A full pick overwrites the line. A partial pick is added only while the
                    // total of all batch lines stays within the open quantity.
                    if (batchQtyTaken == baseDocument.Obj.Lines.RemainingOpenInventoryQuantity) 
                    {
                        batchNums.Quantity = batchQtyTaken;
                    } 
                    else if (taken + batchQtyTaken <= baseDocument.Obj.Lines.RemainingOpenInventoryQuantity) 
                    {
                        batchNums.Quantity += batchQtyTaken;
                    }
                    found = true;
                    break;
                }

                // A batch not yet on the line is added without checking the open quantity, reusing
                // an empty current line when there is one.
                if (!found) {
                    if (batchNums.Count > 0 && !BxCoreUtility.IsEmpty(batchNums.BatchNumber))
                        batchNums.Add();
                    batchNums.BatchNumber = myMPRow.BatchNumber;
                    batchNums.Quantity = batchQtyTaken;
                }
            }
        }

        #endregion Private Support Methods
    }
}
