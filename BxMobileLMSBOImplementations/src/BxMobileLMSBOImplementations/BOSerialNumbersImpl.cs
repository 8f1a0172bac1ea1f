/*
 * Reads serial-number master data and related bin and allocation data through one data-access
 * transaction, and writes serial numbers back to serials that lack one. Lookups build filter text
 * with BxCoreUtility clause helpers and pass it to QueryDataTable, while two methods build full
 * SQL statements instead. The bin-location methods combine SerialBinAccumulator rows that have
 * positive on-hand quantity with master-data rows from QueryByAbsEntry, and give serials without
 * such a bin row bin 0. UpdateEmptySerials needs the held transaction to be a BxSBODITransaction,
 * because it reaches the SAPbobsCOM company object through it.
 */
namespace BxMobileLMSBOImplementations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using BxDALInterfaces;
    using BxLibCore;
    using BxMobileLMSDataSets;
    using BxMobileLMSLocalization;
    using SAPbobsCOM;
    using BxDALforSBODIAPI;

    /// <summary>
    /// Every query and update goes through the single transaction passed to the constructor. The
    /// public methods are virtual.
    /// </summary>
    public class BoSerialNumbersImpl
    {
        /// <summary>
        /// The transaction is stored as given and used by every method that follows.
        /// </summary>
        public BoSerialNumbersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Returns the first row that matches, or null when none does. A null serialNumber looks
        /// for serials that have no number, meaning the column is null or empty. An empty string is
        /// matched only by equality, so rows whose column is null are not found in that case.
        /// </summary>
        public virtual BxMobileLMSDataSet.SerialNumbersMasterDataRow GetByItemCodeAndSerialNumber(string itemCode, string serialNumber)
        {
            string filter = serialNumber == null ? string.Format(
                                "({0} OR {1})",
                                BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn),
                                BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, string.Empty)) : BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, serialNumber);

            // The item condition is added only for a non-empty itemCode, so a null item searches
            // all items. The parentheses built above keep the null-or-empty pair grouped ahead of
            // this AND.
            if (!string.IsNullOrEmpty(itemCode))
                filter += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn, itemCode);

            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable dt = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(filter, null);
            // No sort is passed, so when several rows match, the query alone decides which one
            // comes first.
            return dt.Count > 0 ? dt[0] : null;
        }

        /// <summary>
        /// Returns null when the entry is missing, unless throwExceptionIfNotFound is set; in that
        /// case it throws with the localized message.
        /// </summary>
        public virtual BxMobileLMSDataSet.SerialNumbersMasterDataRow GetByAbsEntry(int absEntry, bool throwExceptionIfNotFound)
        {
            string filter = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.AbsEntrySBOColumn, absEntry);
            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable dt = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(filter, null);
            BxMobileLMSDataSet.SerialNumbersMasterDataRow row = dt.Count > 0 ? dt[0] : null;

            if (row == null && throwExceptionIfNotFound)
                throw new Exception(L.NoSerialFoundForAbsEntryFormat(absEntry));

            return row;
        }

        /// <summary>
        /// Fetches master rows for many entries by splitting the list with a chunk size of 1000 and
        /// running one IN query per chunk. If SplitList yields chunks of at most 1000, then 2500
        /// entries take three queries. Each chunk is sorted by DistNumber, so the combined table is
        /// ordered within each chunk but not across chunks. absEntries must not be null.
        /// </summary>
        public virtual BxMobileLMSDataSet.SerialNumbersMasterDataDataTable QueryByAbsEntry(List<int> absEntries)
        {
            // An empty list returns a new empty table without querying.
            if (absEntries.Count == 0)
                return BxMobileLMSDataSet.Me.NewSerialNumbersMasterDataDataTable();

            List<List<int>> chunks = BxCoreUtility.SplitList(absEntries, 1000);
            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable result = BxMobileLMSDataSet.Me.NewSerialNumbersMasterDataDataTable();

            if (chunks != null && chunks.Count > 0)
            {
                foreach (List<int> chunk in chunks)
                {
                    if (chunk == null || chunk.Count <= 0)
                        continue;

                    // The chunk query runs on the serial-numbers object that the factory returns
                    // for the same transaction, not on this instance.
                    BxMobileLMSDataSet.SerialNumbersMasterDataDataTable dt = BxMobileLMSBOFactoryImpl.Me.GetSerialNumbers(myTransaction).QueryByAbsEntryInner(chunk);

                    // ImportRow copies each row into the result table, which belongs to no query.
                    foreach (BxMobileLMSDataSet.SerialNumbersMasterDataRow row in dt)
                        result.ImportRow(row);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs one IN query over the given entries, sorted by DistNumber. QueryByAbsEntry keeps
        /// each list it passes here to the chunk size.
        /// </summary>
        private BxMobileLMSDataSet.SerialNumbersMasterDataDataTable QueryByAbsEntryInner(List<int> absEntries)
        {
            if (absEntries.Count == 0)
                return BxMobileLMSDataSet.Me.NewSerialNumbersMasterDataDataTable();

            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialNumbersMasterData.AbsEntrySBOColumn, absEntries);
            string sort = BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialNumbersMasterData.DistNumberColumn);
            return myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(filter, sort);
        }

        /// <summary>
        /// Builds a full SQL join with Items. It returns the item's rows whose serial number is in
        /// the list. When the item's SRIAndBatchManageMethod equals Yes, it also returns that
        /// item's rows with a null or empty serial number. For example, item A and the list S1, S2
        /// give rows A/S1 and A/S2, plus A's unnumbered rows if A's method is Yes. Rows come back
        /// sorted by DistNumber.
        /// </summary>
        public virtual BxMobileLMSDataSet.SerialNumbersMasterDataDataTable QueryByItemCodeAndSerialNumbers(string itemCode, List<string> serialNumbers)
        {
            // An empty list returns an empty table, so unnumbered rows are not returned in that
            // case either.
            if (serialNumbers.Count == 0)
                return BxMobileLMSDataSet.Me.NewSerialNumbersMasterDataDataTable();

            string query = string.Format("SELECT * FROM {0}", BxCoreUtility.DBTableName(BxMobileLMSDataSet.Me.SerialNumbersMasterData)) + string.Format(" INNER JOIN {0}", BxCoreUtility.DBTableName(BxMobileLMSDataSet.Me.Items)) + string.Format(" ON {0}", BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn, BxMobileLMSDataSet.Me.Items.ItemCodeSBOColumn)) + string.Format(" WHERE ({0}", BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn, itemCode)) + string.Format(" AND {0})", BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, serialNumbers)) + string.Format(" OR ({0}", BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.Items.SRIAndBatchManageMethodSBOColumn, BxMobileLMSDataSet.VVManageMethod.ToString(BxMobileLMSDataSet.VVManageMethodEnum.Yes))) + string.Format(" AND {0}", BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn, itemCode)) + string.Format(" AND ({0} OR {1}))", BxCoreUtility.ClauseIsNull(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn), BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, string.Empty)) + string.Format(" ORDER BY {0}", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialNumbersMasterData.DistNumberColumn));
            return myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(query);
        }

        /// <summary>
        /// Builds one OR filter with a bracketed term per item. For example, A→[S1] and B→[S2,S3]
        /// give "(item=A AND serial IN (S1)) OR (item=B AND serial IN (S2,S3))". The result is
        /// sorted by DistNumber.
        /// </summary>
        public virtual BxMobileLMSDataSet.SerialNumbersMasterDataDataTable QueryByItemCodeAndSerialNumbers(BxDictionary<string, List<string>> serialNumbers)
        {
            if (serialNumbers.Count == 0)
                return BxMobileLMSDataSet.Me.NewSerialNumbersMasterDataDataTable();
            StringBuilder stb = new StringBuilder();
            foreach (KeyValuePair<string, List<string>> kvp in serialNumbers)
            {
                stb.Append(
                    "(" +
                    BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn, kvp.Key) +
                    " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, kvp.Value) +
                    ") OR ");
            }
            string filter = stb.ToString();
            // Each term ends with " OR ", which is four characters, so this strips the trailing
            // one. Because the dictionary is non-empty here, at least one term is always present.
            if (filter.Length > 4)
                filter = filter.Substring(0, filter.Length - 4);
            string sort = BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialNumbersMasterData.DistNumberColumn);
            return myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(filter, sort);
        }

        /// <summary>
        /// Maps item code to a dictionary from serial entry to bin entry. A serial with no positive
        /// on-hand bin row gets bin 0. For example, serials 10 and 11 of item A, where only 11 sits
        /// in bin 5, give A → {10:0, 11:5}. Every entry must have a master-data row, or
        /// FindByAbsEntry below yields null and the lookup fails.
        /// </summary>
        public virtual BxDictionary<String, BxDictionary<int, int>> GetBinLocationsForSerials(List<int> serialAbsEntries)
        {
            BxDictionary<String, BxDictionary<int, int>> serialBinLoc = new BxDictionary<string, BxDictionary<int, int>>();
            if (serialAbsEntries == null || serialAbsEntries.Count < 1)
                return serialBinLoc;

            // Only bin rows with on-hand quantity above zero count, so a serial whose bin stock is
            // zero is treated as having no bin.
            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialBinAccumulator.SnBMDAbsColumn, serialAbsEntries) +
                " AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.SerialBinAccumulator.OnHandQuantitySBOColumn, 0);

            BxMobileLMSDataSet.SerialBinAccumulatorDataTable dtbin = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialBinAccumulatorDataTable>(filter, null);

            List<BxMobileLMSDataSet.SerialBinAccumulatorRow> binRows = new List<BxMobileLMSDataSet.SerialBinAccumulatorRow>();
            foreach (BxMobileLMSDataSet.SerialBinAccumulatorRow row in dtbin)
                binRows.Add(row);

            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable dt = QueryByAbsEntry(serialAbsEntries);

            foreach (int absEntry in serialAbsEntries)
            {
                // Serials that have a positive bin row are skipped here and added by the second
                // loop with their bin. Any scans the whole bin list for each entry.
                if (binRows.Any(b => b.SerialInternalNumberSBO == absEntry))
                    continue;

                string itemCode = dt.FindByAbsEntry(absEntry).ItemCodeSBO;

                if (serialBinLoc.ContainsKey(itemCode))
                {
                    // An entry listed twice in the input is added only once.
                    if (serialBinLoc[itemCode].ContainsKey(absEntry))
                        continue;
                    else
                        serialBinLoc[itemCode].Add(absEntry, 0);
                }
                else
                {
                    serialBinLoc.Add(
                    itemCode,
                    new BxDictionary<int, int> { 
                     {absEntry, 0}
                    });
                }
            }

            // The item code here comes from the bin row rather than the master data.
            foreach (BxMobileLMSDataSet.SerialBinAccumulatorRow row in binRows)
            {
                if (serialBinLoc.ContainsKey(row.ItemCodeSBO))
                {
                    // When a serial has several positive bin rows, only the first row returned is
                    // kept.
                    if (serialBinLoc[row.ItemCodeSBO].ContainsKey(row.SerialInternalNumberSBO))
                        continue;
                    else
                        serialBinLoc[row.ItemCodeSBO].Add(row.SerialInternalNumberSBO, row.BinInternalNumberSBO);
                }
                else
                {
                    serialBinLoc.Add(
                    row.ItemCodeSBO,
                    new BxDictionary<int, int> { 
                     {row.SerialInternalNumberSBO, row.BinInternalNumberSBO}
                    });
                }
            }

            return serialBinLoc;
        }

        /// <summary>
        /// Maps each requested serial entry to "ApplyType*ApplyEntry" of the inventory log entry
        /// under which it has a positive summed allocated quantity, or to an empty string when it
        /// has none. The first query sums AllocQty per item, log entry and serial, and keeps only
        /// totals above 0. The second query reads ApplyType and ApplyEntry for those log entries.
        /// For example, serial 10 under log entry 7, whose row holds 2 and 42, maps to "2*42".
        /// </summary>
        private BxDictionary<int, string> GetSerialsAllocatedForMdAbsEntries(List<int> serialAbsEntries)
        {
            BxDictionary<int, string> allocations = new BxDictionary<int, string>();
            if (serialAbsEntries == null || serialAbsEntries.Count < 1)
                return allocations;

            string query = string.Format("SELECT {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.ItemCodeSBOColumn)) + string.Format(" {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.LogEntrySBOColumn)) + string.Format(" {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.MdAbsEntrySBOColumn)) + string.Format(" SUM({0}) AS [QtyAllocated]", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.AllocQtySBOColumn)) + string.Format(" FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction)) + string.Format(" WHERE {0}", BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.MdAbsEntrySBOColumn, serialAbsEntries)) + string.Format(" GROUP BY {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.ItemCodeSBOColumn)) + string.Format(" {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.LogEntrySBOColumn)) + string.Format(" {0}", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.MdAbsEntrySBOColumn)) + string.Format(" HAVING SUM({0}) > 0", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialBatchDetailsInTransaction.AllocQtySBOColumn));
            BxMobileLMSDataSet.SerialBatchDetailsInTransactionDataTable dttran = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialBatchDetailsInTransactionDataTable>(query);

            // Every requested entry is pre-seeded with an empty string.
            // GetBinLocationsForPickingSerials indexes this dictionary without checking the key,
            // so each entry must be present.
            foreach (int absEntry in serialAbsEntries)
            {
                if (allocations.ContainsKey(absEntry))
                    continue;

                allocations.Add(absEntry, string.Empty);
            }

            // Collects each log entry once so the IN list of the second query has no repeats.
            List<int> logEntries = new List<int>();
            foreach (BxMobileLMSDataSet.SerialBatchDetailsInTransactionRow row in dttran)
            {
                if (!logEntries.Contains(row.LogEntrySBO))
                {
                    logEntries.Add(row.LogEntrySBO);
                }
            }

            // With no positive allocations, every entry keeps its empty string and the second
            // query is skipped.
            if (logEntries.Count < 1)
                return allocations;

            query = string.Format("SELECT {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.InventoryTransactionsLog.LogEntrySBOColumn)) + string.Format(" {0},", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.InventoryTransactionsLog.ApplyTypeSBOColumn)) + string.Format(" {0}", BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.InventoryTransactionsLog.ApplyEntrySBOColumn)) + string.Format(" FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.InventoryTransactionsLog)) + string.Format(" WHERE {0}", BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.InventoryTransactionsLog.LogEntrySBOColumn, logEntries));
            
            BxDictionary<int, string> matches = new BxDictionary<int, string>();

            // The using block disposes the recordset after the rows are read.
            using (TxISQLRecordset rs = myTransaction.GetRecordset(query))
            {
                while (!rs.EoF)
                {
                    int logEntry = rs.GetFieldInt(BxMobileLMSDataSet.Me.InventoryTransactionsLog.LogEntrySBOColumn.ColumnName);

                    // If a log entry appears on several rows, the first row's values are kept.
                    if (!matches.ContainsKey(logEntry))
                    {
                        matches.Add(
                            logEntry,
                            String.Format("{0}*{1}", rs.GetFieldInt(BxMobileLMSDataSet.Me.InventoryTransactionsLog.ApplyTypeSBOColumn.ColumnName), rs.GetFieldInt(BxMobileLMSDataSet.Me.InventoryTransactionsLog.ApplyEntrySBOColumn.ColumnName))
                        );
                    }

                    rs.MoveNext();
                }
            }

            // A serial allocated under several log entries ends with the value of the last grouped
            // row read. Each log entry must appear in the log query, or the matches lookup throws.
            foreach (BxMobileLMSDataSet.SerialBatchDetailsInTransactionRow row in dttran)
            {
                allocations[row.MdAbsEntrySBO] = matches[row.LogEntrySBO];
            }

            return allocations;
        }

        /// <summary>
        /// Like GetBinLocationsForSerials, but the keys are (serial entry, serial number) pairs and
        /// the values are (bin entry, allocation string) pairs. Serials without a positive bin row
        /// get (0, ""). The allocation string comes from GetSerialsAllocatedForMdAbsEntries.
        /// </summary>
        public virtual BxDictionary<string, BxDictionary<Tuple<int, string>, Tuple<int, string>>> GetBinLocationsForPickingSerials(List<int> serialAbsEntries)
        {
            BxDictionary<string, BxDictionary<Tuple<int, string>, Tuple<int, string>>> serialBinLoc = new BxDictionary<string, BxDictionary<Tuple<int, string>, Tuple<int, string>>>();
            if (serialAbsEntries == null || serialAbsEntries.Count < 1)
                return serialBinLoc;

            BxDictionary<int, string> serialAllocationMatches = GetSerialsAllocatedForMdAbsEntries(serialAbsEntries);

            string filter = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialBinAccumulator.SnBMDAbsColumn, serialAbsEntries) +
                " AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.SerialBinAccumulator.OnHandQuantitySBOColumn, 0);

            BxMobileLMSDataSet.SerialBinAccumulatorDataTable dtbin = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialBinAccumulatorDataTable>(filter, null);

            List<BxMobileLMSDataSet.SerialBinAccumulatorRow> binRows = new List<BxMobileLMSDataSet.SerialBinAccumulatorRow>();
            foreach (BxMobileLMSDataSet.SerialBinAccumulatorRow row in dtbin)
                binRows.Add(row);

            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable dt = QueryByAbsEntry(serialAbsEntries);
            // This loop walks the master rows found rather than the input list, so entries with no
            // master row are left out here instead of failing.
            foreach (BxMobileLMSDataSet.SerialNumbersMasterDataRow serial in dt)
            {
                if (binRows.Any(b => b.SerialInternalNumberSBO == serial.AbsEntrySBO))
                    continue;

                // FindByAbsEntry looks up the same row as serial, so this is the serial's own item
                // code.
                string itemCode = dt.FindByAbsEntry(serial.AbsEntrySBO).ItemCodeSBO;
                Tuple<int, string> serialKey = Tuple.Create(serial.AbsEntrySBO, serial.SerialNumberSBO);
                Tuple<int, string> binVal = Tuple.Create(0, string.Empty);

                if (serialBinLoc.ContainsKey(itemCode))
                {
                    if (serialBinLoc[itemCode].ContainsKey(serialKey))
                        continue;
                    else
                        serialBinLoc[itemCode].Add(serialKey, binVal);
                }
                else
                {
                    serialBinLoc.Add(
                    itemCode,
                    new BxDictionary<Tuple<int, string>, Tuple<int, string>> { 
                     {serialKey, binVal}
                    });
                }
            }

            foreach (BxMobileLMSDataSet.SerialBinAccumulatorRow row in binRows)
            {
                // Each serial in a bin row must also be in dt, or the lookup yields null and
                // reading the serial number fails.
                string serialNumber = dt.FindByAbsEntry(row.SerialInternalNumberSBO).SerialNumberSBO;
                Tuple<int, string> serialKey = Tuple.Create(row.SerialInternalNumberSBO, serialNumber);
                // The allocation lookup relies on the empty-string pre-seeding, which yields ""
                // for serials with no allocation.
                Tuple<int, string> binVal = Tuple.Create(row.BinInternalNumberSBO, serialAllocationMatches[row.SerialInternalNumberSBO]);

                if (serialBinLoc.ContainsKey(row.ItemCodeSBO))
                {
                    if (serialBinLoc[row.ItemCodeSBO].ContainsKey(serialKey))
                        continue;
                    else
                        serialBinLoc[row.ItemCodeSBO].Add(serialKey, binVal);
                }
                else
                {
                    serialBinLoc.Add(
                    row.ItemCodeSBO,
                    new BxDictionary<Tuple<int, string>, Tuple<int, string>> { 
                     {serialKey, binVal}
                    });
                }
            }

            return serialBinLoc;
        }

        /// <summary>
        /// Returns the entry numbers of the item's serials that have no serial number yet.
        /// Without a bin they are taken from the warehouse stock, otherwise from the given bin.
        /// </summary>
        public virtual List<int> GetEmptySerialEntries(int binInternalNumber, string warehouseCode, string itemCode, int branchId)
        {
            // Entries are added at most once each.
            List<int> result = new List<int>();

            // When the bin is unset, the entries come from the warehouse stock for the single
            // item, using the branch given.
            if (BxCoreUtility.IsNullInt(binInternalNumber))
            {
                List<BxMobileLMSDataSet.SerialNumberQuantitiesRow> stockRows = BxMobileLMSBOFactoryImpl.Me.GetWarehouseItems(myTransaction)
                    .GetStockForEmptySerialItem(warehouseCode, new List<string> { itemCode }, false, branchId);

                if (stockRows == null || stockRows.Count < 1)
                    return result;

                foreach (BxMobileLMSDataSet.SerialNumberQuantitiesRow row in stockRows)
                {
                    if (result.Contains(row.MDAbsEntrySBO))
                        continue;

                    result.Add(row.MDAbsEntrySBO);
                }

                return result;
            }

            string binFilter = BxCoreUtility.ClauseEQ(
                    BxMobileLMSDataSet.Me.SerialBinAccumulator.ItemCodeColumn,
                    itemCode) + " AND " + BxCoreUtility.ClauseEQ(
                    BxMobileLMSDataSet.Me.SerialBinAccumulator.WarehouseCodeSBOColumn, warehouseCode)

                     + " AND " + BxCoreUtility.ClauseEQ(
                    BxMobileLMSDataSet.Me.SerialBinAccumulator.BinInternalNumberSBOColumn,
                    binInternalNumber);

            // Finds the item's serials whose number is null or empty.
            string unnumberedSerialsFilter =
                BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.SerialNumbersMasterData.ItemCodeSBOColumn,
                    itemCode) + " AND (" + BxCoreUtility.ClauseIsNull(
                    BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn)
                     + " OR " + BxCoreUtility.ClauseEQ(
                    BxMobileLMSDataSet.Me.SerialNumbersMasterData.SerialNumberSBOColumn, string.Empty) + ")";

            // The sort orders the unnumbered serials, but the result follows the bin query, which
            // is unsorted.
            string unnumberedSerialsSort =
                BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.SerialNumbersMasterData.SystemSerialNumberSBOColumn) + " DESC";

            BxMobileLMSDataSet.SerialNumbersMasterDataDataTable unnumberedSerials = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialNumbersMasterDataDataTable>(unnumberedSerialsFilter, unnumberedSerialsSort);

            // When the item has no unnumbered serials, the bin query is skipped and an empty list
            // is returned.
            if (unnumberedSerials.Count < 1)
                return result;

            List<int> absEntries = new List<int>();
            foreach (BxMobileLMSDataSet.SerialNumbersMasterDataRow row in unnumberedSerials)
            {
                absEntries.Add(row.AbsEntrySBO);
            }

            // Limits the bin rows to the unnumbered serials found above. Unlike the bin-location
            // methods, no on-hand quantity condition is applied here.
            binFilter += " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.SerialBinAccumulator.SerialInternalNumberSBOColumn,
                    absEntries);

            BxMobileLMSDataSet.SerialBinAccumulatorDataTable dtBin = myTransaction.QueryDataTable<BxMobileLMSDataSet.SerialBinAccumulatorDataTable>(binFilter, null);
            foreach (BxMobileLMSDataSet.SerialBinAccumulatorRow row in dtBin)
            {
                if (result.Contains(row.SerialInternalNumberSBO))
                    continue;

                result.Add(row.SerialInternalNumberSBO);
            }

            return result;
        }

        /// <summary>
        /// Each key is the DocEntry of a serial-number detail and each value is the number to
        /// write. Every entry takes one Get and one Update call through the DI API service. A null
        /// or empty dictionary returns without touching the company.
        /// </summary>
        public virtual void UpdateEmptySerials(BxDictionary<int, string> serials)
        {
            if (serials == null || serials.Count < 1)
                return;

            // A direct cast, so any other transaction type throws InvalidCastException before the
            // null check is reached.
            SAPbobsCOM.Company company = ((BxSBODITransaction)myTransaction).Company;
            if (company == null) throw new Exception("Cannot connect to company");

            SAPbobsCOM.SerialNumberDetailsService serialNumberDetailsService = company.GetCompanyService().GetBusinessService(SAPbobsCOM.ServiceTypes.SerialNumberDetailsService) as SAPbobsCOM.SerialNumberDetailsService;
            if (serialNumberDetailsService == null) throw new Exception("SerialNumberDetailsService is not available");

            // One parameter object is reused for all entries, and its DocEntry is overwritten on
            // each pass.
            SAPbobsCOM.SerialNumberDetailParams serialNumberParams = serialNumberDetailsService.GetDataInterface(SAPbobsCOM.SerialNumberDetailsServiceDataInterfaces.sndsSerialNumberDetailParams) as SAPbobsCOM.SerialNumberDetailParams;
            if (serialNumberParams == null) throw new Exception("SerialNumberDetailParams is not available");

            foreach (KeyValuePair<int, string> kvp in serials)
            {
                serialNumberParams.DocEntry = kvp.Key;
                SAPbobsCOM.SerialNumberDetail serialNumberDetail = serialNumberDetailsService.Get(serialNumberParams);
                serialNumberDetail.SerialNumber = kvp.Value;
                serialNumberDetailsService.Update(serialNumberDetail);
            }
        }

        /// <summary>
        /// The transaction shared by every query and update in this class; it is set once in the
        /// constructor.
        /// </summary>
        private readonly BxIDALTransaction myTransaction;
    }
}
