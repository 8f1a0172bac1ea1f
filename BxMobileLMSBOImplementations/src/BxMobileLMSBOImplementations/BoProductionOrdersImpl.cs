/*
 * Reads production orders through a data-access transaction and prepares them for the mobile
 * client. The lookups by document number, by absolute entry and by a list of entries each build a
 * where clause with BxCoreUtility and let the transaction fill a typed table. GetReleased is the
 * main path. It filters released orders and picks one of several SQL shapes from its mode flags.
 * It then pages the result, counts all matches and can attach filtered order lines. Last, it
 * tallies the mobile transaction lines that are prepared or pending against each order.
 * FillTransientFields sets item names for GetByAbsEntry and GetReleased, and every call runs
 * inside the transaction given to the constructor.
 */
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BxMobileLMSBOImplementations
{
    public class BoProductionOrdersImpl
    {
        /// <summary>
        /// Every query and factory call in this class runs through this transaction; it is set once
        /// in the constructor and never replaced.
        /// </summary>
        private readonly BxIDALTransaction myTransaction;

        public BoProductionOrdersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Returns the first row whose document number matches, or null when none does; unlike
        /// GetByAbsEntry it leaves the item name field unset.
        /// </summary>
        public virtual BxMobileLMSDataSet.ProductionOrdersRow GetByDocNumber(int docNumber)
        {
            string whereClause = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNumber);

            var tbl = myTransaction.QueryDataTable<BxMobileLMSDataSet.ProductionOrdersDataTable>(whereClause, null);

            return tbl.Count > 0 ? tbl[0] : null;
        }

        /// <summary>
        /// Returns the order with the given absolute entry with its item name filled in, or null
        /// when no row matches.
        /// </summary>
        public virtual BxMobileLMSDataSet.ProductionOrdersRow GetByAbsEntry(int absEntry)
        {
            string whereClause = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, absEntry);

            var tbl = myTransaction.QueryDataTable<BxMobileLMSDataSet.ProductionOrdersDataTable>(whereClause, null);

            if (tbl.Count < 1)
                return null;

            FillTransientFields(new List<BxMobileLMSDataSet.ProductionOrdersRow>() { tbl[0] });

            return tbl[0];
        }

        /// <summary>
        /// Returns the orders whose absolute entry is in the list, sorted by document number. An
        /// empty list returns a new empty table without touching the database.
        /// </summary>
        public virtual BxMobileLMSDataSet.ProductionOrdersDataTable QueryByAbsEntries(List<int> absEntries)
        {
            if (absEntries.Count == 0)
                return BxMobileLMSDataSet.Me.NewProductionOrdersDataTable();

            string whereClause = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, absEntries);
            string orderClause = BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn);

            return myTransaction.QueryDataTable<BxMobileLMSDataSet.ProductionOrdersDataTable>(whereClause, orderClause);
        }

        /// <summary>
        /// Returns one page of released orders plus the total match count. Returns null when the
        /// page is empty or when the flags pick no query. Modes: no flags is issue, forReturn alone
        /// is return, forReceipt alone is finished-product receipt, forReceipt with forByProducts
        /// is by-product receipt.
        /// </summary>
        public virtual Tuple<List<BxMobileLMSDataSet.ProductionOrdersRow>, int> GetReleased(int userId, int docNumber, DateTime dueDate, string productCode,
            string warehouseCode, bool forReturn, bool loadLines, int branchId, bool forReceipt, bool forByProducts, int pageNum)
        {
            var result = new List<BxMobileLMSDataSet.ProductionOrdersRow>();

            string whereClause = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.ProductionOrderStatusSBOColumn, "R"); // POS_Released
            // The outer test only groups the optional filters; each is appended on its own when
            // set, so docNumber 0 or an empty product code adds nothing.
            if (docNumber > 0 || !BxMobileLMSDataSetUtils.IsNullDate(dueDate) || !BxCoreUtility.IsEmpty(productCode) || !BxCoreUtility.IsEmpty(warehouseCode))
            {
                if (docNumber > 0)
                    whereClause += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNumber);
                if (!BxMobileLMSDataSetUtils.IsNullDate(dueDate))
                    whereClause += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.DueDateSBOColumn, dueDate);
                if (!BxCoreUtility.IsEmpty(productCode))
                    whereClause += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.ItemNoSBOColumn, productCode);
                if (!BxCoreUtility.IsEmpty(warehouseCode))
                    whereClause += " AND " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.WarehouseSBOColumn, warehouseCode);
            }

            // For returns an order qualifies only if at least one of its lines has issued quantity
            // above zero, checked with a correlated EXISTS on the lines table.
            if (forReturn)
            {
                whereClause +=
                    " AND EXISTS (SELECT 1" +
                                 " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders_Lines) +
                                 " WHERE " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, BxMobileLMSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn) +
                                 " AND " + BxCoreUtility.ClauseGT(BxMobileLMSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn, 0) + ")";
            }

            // Branch filtering needs no explicit warehouse, a positive branch id, and the general
            // setting not skipping branches. Receipts match the order header's warehouse against
            // the branch's warehouse codes; other modes need some order line in one of them.
            if (BxCoreUtility.IsEmpty(warehouseCode) && branchId > 0 && !BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SkipBranchInConditions)
            {

                if (forReceipt)
                {
                    whereClause +=
                        " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.ProductionOrders.WarehouseSBOColumn, BxMobileLMSBOFactoryImpl.Me.GetWarehouses(myTransaction).GetBranchWarehouseCodes(branchId));
                }
                else
                {
                    whereClause +=
                        " AND EXISTS (SELECT 1" +
                                     " FROM " + BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders_Lines) +
                                     " WHERE " + BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, BxMobileLMSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn) +
                                     " AND " + BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.ProductionOrders_Lines.WarehouseSBOColumn, BxMobileLMSBOFactoryImpl.Me.GetWarehouses(myTransaction).GetBranchWarehouseCodes(branchId)) + ")";
                }
            }

            // Document number ordering is applied only to the page query, not to the count query
            // built from it.
            string orderColumn = BxCoreUtility.QDBColumnName(BxMobileLMSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn);

            string sqlForQuery = string.Empty;

            // Issue mode: per order, L1.Qty counts lines with IssueType 'M' and ItemType 4. Unless
            // BXMAIMIP is on, a line must also have IssuedQty below PlannedQty, so planned 10 with
            // issued 10 counts 0. Orders with no counted line fail L1.Qty > 0.
            if (!forReturn && !forReceipt && !forByProducts)
            {
                string fullyIssuedCondition = string.Empty;
                if (!BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMAIMIP", false, false))
                {
                    fullyIssuedCondition = " OR IssuedQty >= PlannedQty ";
                }
                sqlForQuery = string.Format("SELECT L1.Qty, * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                    string.Format(" LEFT JOIN (SELECT DocEntry AS de, SUM(CASE WHEN IssueType <> 'M' OR ItemType <> 4{0} THEN 0 ELSE 1 END) AS Qty FROM WOR1 GROUP BY DocEntry) AS L1 ON OWOR.DocEntry = L1.de", fullyIssuedCondition) +
                    string.Format(" WHERE {0} AND L1.Qty > 0", whereClause);
            }
            else if (forReceipt && forByProducts && !forReturn)
            {
                // By-product receipt counts 'M' lines with negative planned quantity. Without the
                // setting a line also needs quantity left: planned -5 with issued -5 gives 5 - 5 =
                // 0 and is not counted.
                if (BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMARMPP", false, false)) //Allow receipt more produce quantity then Planed
                {
                    sqlForQuery = string.Format("SELECT L1.Qty, * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                                         " LEFT JOIN (SELECT DocEntry AS de, SUM(CASE WHEN IssueType = 'M' AND PlannedQty < 0 THEN 1 ELSE 0 END) AS Qty FROM WOR1 GROUP BY DocEntry) AS L1 ON OWOR.DocEntry = L1.de" +
                                         string.Format(" WHERE {0} AND L1.Qty > 0", whereClause);
                }
                else
                {
                    sqlForQuery = string.Format("SELECT L1.Qty, * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                                         " LEFT JOIN (SELECT DocEntry AS de, SUM(CASE WHEN IssueType = 'M' AND PlannedQty < 0 AND ABS(PlannedQty) - ABS(IssuedQty) > 0 THEN 1 ELSE 0 END) AS Qty FROM WOR1 GROUP BY DocEntry) AS L1 ON OWOR.DocEntry = L1.de" +
                                         string.Format(" WHERE {0} AND L1.Qty > 0", whereClause);
                }
            }
            else if (forReceipt && !forByProducts && !forReturn)
            {
                // Finished-product receipt: with BXMARMPP off only orders with PlannedQty above
                // CmpltQty remain, so planned 100 with completed 100 drops out; with it on every
                // filtered released order qualifies.
                if (!BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXMARMPP", false, false))  //Allow receipt more produce quantity then Planed
                {
                    sqlForQuery = string.Format("SELECT * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                                        string.Format(" WHERE {0} AND PlannedQty - CmpltQty > 0", whereClause);
                }
                else
                {
                    sqlForQuery = string.Format("SELECT * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                                        string.Format(" WHERE {0}", whereClause);
                }
            }
            else if (!forReceipt && !forByProducts)
            {
                // Only forReturn reaches this branch; it counts 'M' lines with issued quantity
                // above zero, on top of the EXISTS filter added earlier.
                sqlForQuery = string.Format("SELECT L1.Qty, * FROM {0}", BxCoreUtility.QDBTableName(BxMobileLMSDataSet.Me.ProductionOrders)) +
                                     " LEFT JOIN (SELECT DocEntry AS de, SUM(CASE WHEN IssueType = 'M' AND IssuedQty > 0 THEN 1 ELSE 0 END) AS Qty FROM WOR1 GROUP BY DocEntry) AS L1 ON OWOR.DocEntry = L1.de" +
                                     string.Format(" WHERE {0} AND L1.Qty > 0", whereClause);
            }

            // Happens when forByProducts is set without forReceipt, or when forReturn and
            // forReceipt are both set; no query exists for these combinations.
            if (string.IsNullOrEmpty(sqlForQuery))
                return null;

            int recordsTotal = 0;
            // The count query is made from the SQL before ORDER BY and paging are appended, so it
            // counts every match. "* FROM" becomes "COUNT(*) AS TotalCount FROM" and the L1.Qty
            // column is removed.
            string sqlForRecordsCount = sqlForQuery.Replace("* FROM", string.Format("COUNT(*) AS {0} FROM", "TotalCount"));
            sqlForRecordsCount = sqlForRecordsCount.Replace(" L1.Qty,", string.Empty);

            // Page size comes from setting BXMMNDTD, default 10; GetOffsetQuery turns pageNum and
            // pageSize into the paging suffix placed after the ordering.
            int pageSize = BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigIntValue("BXMMNDTD", 10, false);
            sqlForQuery += string.Format(" ORDER BY {0}", orderColumn) + BoGeneralImpl.GetOffsetQuery(pageNum, pageSize);

            var tbl = myTransaction.QueryDataTable<BxMobileLMSDataSet.ProductionOrdersDataTable>(sqlForQuery);

            // An empty page returns null rather than an empty list, and the count query is then
            // never run.
            if (tbl.Count < 1)
                return null;

            // The loop keeps the last TotalCount read; an aggregate without GROUP BY yields one
            // row, so that value is the total.
            using (var recordsetForCount = myTransaction.GetRecordset(sqlForRecordsCount))
            {
                while (!recordsetForCount.EoF)
                {
                    recordsTotal = recordsetForCount.GetFieldInt("TotalCount");
                    recordsetForCount.MoveNext();
                }
            }

            foreach (var tblRow in tbl)
                result.Add(tblRow);

            // Item names are set for the page rows before lines and counters are added.
            FillTransientFields(result);

            if (loadLines)
            {
                var list = (from po in result select po.AbsoluteEntrySBO).ToList();
                // Order entries go out in chunks of at most 1000 per GetForOrders call, so 2500
                // entries would take three calls. All returned rows are imported into one lines
                // table.
                List<List<int>> absEntryChunks = BxCoreUtility.SplitList(list, 1000);
                var dt = BxMobileLMSDataSet.Me.NewProductionOrders_LinesDataTable();

                if (absEntryChunks != null && absEntryChunks.Count > 0)
                {
                    foreach (List<int> chunk in absEntryChunks)
                    {
                        if (chunk == null || chunk.Count < 1)
                            continue;

                        List<BxMobileLMSDataSet.ProductionOrders_LinesRow> lst =
                            BxMobileLMSBOFactoryImpl.Me.GetProductionOrderLines(myTransaction).GetForOrders(chunk);
                        foreach (var line in lst)
                            dt.ImportRow(line);
                    }
                }

                var rows = new List<BxMobileLMSDataSet.ProductionOrders_LinesRow>();
                foreach (var line in dt)
                    rows.Add(line);

                foreach (var productionOrder in result)
                {
                    List<BxMobileLMSDataSet.ProductionOrders_LinesRow> orderLines =
                        (from line in rows where line.DocumentAbsoluteEntrySBO == productionOrder.AbsoluteEntrySBO select line).ToList();
                    // By-product mode keeps only lines with negative planned quantity; every other
                    // mode keeps only positive ones, so zero-quantity lines are always dropped.
                    // The counters reset here are recomputed below when transaction lines exist.
                    orderLines = (from l in orderLines where forByProducts ? l.PlannedQuantitySBO < 0m : l.PlannedQuantitySBO > 0m select l).ToList();
                    productionOrder.Lines = orderLines;
                    productionOrder.PreparedForIssueManualLineCount = 0;
                    productionOrder.PreparedForReturnManualLineCount = 0;
                    productionOrder.PreparedForReceiptByProductManualLineCount = 0;
                    productionOrder.PreparedQuantityForReceipt = 0m;
                }
            }

            // Distinct order entries, used to fetch the mobile transaction lines prepared or
            // pending against production orders.
            var orderAbsEntries = new List<int>();
            foreach (var prodOrder in result)
            {
                if (!orderAbsEntries.Contains(prodOrder.AbsoluteEntrySBO))
                    orderAbsEntries.Add(prodOrder.AbsoluteEntrySBO);
            }

            // The document type is passed as its integer form, so only lines based on production
            // orders are returned.
            var trLines = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionLines_GetPreparedOrPendingForDocuments(orderAbsEntries,
                BxMobileLMSDataSet.VVDocumentType.ToInt(BxMobileLMSDataSet.VVDocumentTypeEnum.ProductionOrder));

            // With no such lines the orders are returned as they are. Their counters are zero only
            // when loadLines was true, since only that block resets them.
            if (trLines == null || trLines.Count < 1)
                return new Tuple<List<BxMobileLMSDataSet.ProductionOrdersRow>, int>(result, recordsTotal);

            var trHeadCodes = new List<string>();
            foreach (var line in trLines)
            {
                if (!trHeadCodes.Contains(line.HeadCode))
                    trHeadCodes.Add(line.HeadCode);
            }

            var trLinesForUser = new List<BxMobileLMSDataSet.MobileTransactionLineRow>();
            // Per-user lines load only when setting BXTSFPI or BXTSFPR is on; otherwise the user
            // list stays empty and every ForUser value ends at zero.
            if (BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPI", false, false) ||
                BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).GetConfigBoolValue("BXTSFPR", false, false))
            {
                var trHeadsForUser = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionHeads_QueryForHeadCodes(trHeadCodes,
                    true, true, false, userId);

                trLinesForUser = (from header in trHeadsForUser from tmpLine in header.Lines select tmpLine).ToList();
            }

            // Lines whose head is a draft are left out of all counts below. Entries for all
            // transaction lines load in one call and are matched to lines in memory.
            var draftHeads = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionHeads_QueryDraftsForHeadCodes(trHeadCodes);
            var trLineCodes = new List<string>();
            trLineCodes.AddRange((from line in trLines select line.Code));
            var trEntries = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(myTransaction).MobileTransactionEntries_QueryForLineCodes(trLineCodes, true);
            var trEntryRows = new List<BxMobileLMSDataSet.MobileTransactionEntryRow>();
            foreach (var draft in trEntries)
                trEntryRows.Add(draft);

            // For each order, counts distinct base lines among non-draft transaction lines of the
            // mode's type: return, receipt (receipt or by-product) or issue. Separately, receipt
            // lines with a negative BaseDocLine get their entries attached and their quantity
            // added to the prepared receipt total, in any mode.
            foreach (BxMobileLMSDataSet.ProductionOrdersRow row in result)
            {
                var distinctLineNums = new List<int>();
                var distinctLineNumsForUser = new List<int>();
                decimal qtyPreparedForReceipt = 0m;
                decimal qtyPreparedForReceiptForUser = 0m;
                foreach (var trLine in trLines)
                {
                    if (trLine.BaseDocEntry == row.AbsoluteEntrySBO && trLine.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ProductionOrder &&
                        trLine.DocType == (forReturn ? BOMobileTransactionType.mttProductionReturn : (forByProducts || forReceipt) ? BOMobileTransactionType.mttProductionReceipt : BOMobileTransactionType.mttProductionIssue) &&
                        !draftHeads.Contains(trLine.HeadCode))
                    {
                        if ((forByProducts && (trLine.BaseDocLine >= 0)) || !forByProducts)
                        {
                            if (!distinctLineNums.Contains(trLine.BaseDocLine))
                            {
                                distinctLineNums.Add(trLine.BaseDocLine);
                            }
                        }
                    }

                    if (trLine.BaseDocEntry == row.AbsoluteEntrySBO && trLine.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ProductionOrder && trLine.BaseDocLine < 0 &&  trLine.DocType == BOMobileTransactionType.mttProductionReceipt && !draftHeads.Contains(trLine.HeadCode))
                    {
                        trLine.Entries = (from entry in trEntryRows where (entry.LineCode == trLine.Code) select entry).ToList();
                        qtyPreparedForReceipt += trLine.Quantity;
                    }
                }
                // The same tally, limited to the lines from heads returned for this user.
                foreach (var trLineForUser in trLinesForUser)
                {
                    if (trLineForUser.BaseDocEntry == row.AbsoluteEntrySBO && trLineForUser.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ProductionOrder &&
                        trLineForUser.DocType == (forReturn ? BOMobileTransactionType.mttProductionReturn : (forByProducts || forReceipt) ? BOMobileTransactionType.mttProductionReceipt : BOMobileTransactionType.mttProductionIssue) &&
                        !draftHeads.Contains(trLineForUser.HeadCode))
                    {
                        if ((forByProducts && (trLineForUser.BaseDocLine >= 0)) || !forByProducts)
                        {
                            if (!distinctLineNumsForUser.Contains(trLineForUser.BaseDocLine))
                            {
                                distinctLineNumsForUser.Add(trLineForUser.BaseDocLine);
                            }
                        }
                    }

                    if (trLineForUser.BaseDocEntry == row.AbsoluteEntrySBO && trLineForUser.BaseDocType == BxMobileLMSDataSet.VVDocumentTypeEnum.ProductionOrder && trLineForUser.BaseDocLine < 0 && trLineForUser.DocType == BOMobileTransactionType.mttProductionReceipt && !draftHeads.Contains(trLineForUser.HeadCode))
                    {
                        trLineForUser.Entries = (from entry in trEntryRows where (entry.LineCode == trLineForUser.Code) select entry).ToList();
                        qtyPreparedForReceiptForUser += trLineForUser.Quantity;
                    }
                }

                // Only the counter for the active mode is written; the other two keep whatever
                // value they already had.
                if (forByProducts)
                {
                    row.PreparedForReceiptByProductManualLineCount = distinctLineNums.Count;
                }
                else if (forReturn)
                {
                    row.PreparedForReturnManualLineCount = distinctLineNums.Count;
                }
                else
                {
                    row.PreparedForIssueManualLineCount = distinctLineNums.Count;
                }

                row.PreparedQuantityForReceipt = qtyPreparedForReceipt;

                if (forByProducts)
                {
                    row.PreparedForReceiptByProductManualLineCountForUser = distinctLineNumsForUser.Count;
                }
                else if (forReturn)
                {
                    row.PreparedForReturnManualLineCountForUser = distinctLineNumsForUser.Count;
                }
                else
                {
                    row.PreparedForIssueManualLineCountForUser = distinctLineNumsForUser.Count;
                }

                row.PreparedQuantityForReceiptForUser = qtyPreparedForReceiptForUser;
            }

            // The second item is the total across all pages, not the number of rows on this page.
            return new Tuple<List<BxMobileLMSDataSet.ProductionOrdersRow>, int>(result, recordsTotal);
        }

        /// <summary>
        /// Sets ItemNameTrans on each row from a single name lookup over the distinct item codes;
        /// null or empty input does nothing. Each row's item code is used as the key into the
        /// lookup result.
        /// </summary>
        private void FillTransientFields(List<BxMobileLMSDataSet.ProductionOrdersRow> prodOrders)
        {
            if (prodOrders == null || prodOrders.Count < 1)
                return;

            var itemCodes = new List<string>();
            foreach (var po in prodOrders)
            {
                if (!itemCodes.Contains(po.ItemNoSBO))
                    itemCodes.Add(po.ItemNoSBO);
            }

            var itemNames = BxMobileLMSBOFactoryImpl.Me.GetItems(myTransaction).QueryItemNamesForItemCodes(itemCodes);

            foreach (var po in prodOrders)
            {
                po.ItemNameTrans = itemNames[po.ItemNoSBO];
            }
        }
    }
}
