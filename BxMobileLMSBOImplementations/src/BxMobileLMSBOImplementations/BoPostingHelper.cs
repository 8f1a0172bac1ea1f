using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using SAPbobsCOM;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Builds SAP documents from mobile transaction heads, their lines and entries, and records
    /// the posted document on the heads. Shared by the posting BOs.
    /// </summary>
    internal static class BoPostingHelper
    {
        /// <summary>
        /// Adds one document of <paramref name="objectType"/> holding the lines of all <paramref name="heads"/>
        /// (the header is taken from the first head), records it on the heads as <paramref name="docType"/>
        /// and sets them converted. Expense rows carry ExpnsCode, LineTotal and Remarks; line expense rows
        /// also the LineCode of the mobile transaction line they belong to.
        /// </summary>
        /// <returns>The DocEntry of the new document.</returns>
        internal static int PostDocument(BxIDALTransaction transaction, BoObjectTypes objectType, VVDocumentTypeEnum docType, List<MobileTransactionHeadRow> heads, int empId,
            Dictionary<string, object> userFields, int branchId, IEnumerable<Dictionary<string, object>> expenses = null, IEnumerable<Dictionary<string, object>> lineExpenses = null)
        {
            using (COMObjRef<Documents> document = new COMObjRef<Documents>(transaction, objectType))
            {
                Documents doc = document.Obj;
                MobileTransactionHeadRow head = heads[0];
                if (!BxCoreUtility.IsEmpty(head.CardCode))
                    doc.CardCode = head.CardCode;
                if (!BxMobileLMSDataSetUtils.IsNullDate(head.DocDate))
                    doc.DocDate = head.DocDate;
                doc.Comments = head.Remarks;
                doc.Reference2 = head.Ref2;
                if (empId > 0)
                    doc.DocumentsOwner = empId;
                if (branchId > 0)
                    doc.BPL_IDAssignedToInvoice = branchId;
                SetUserFields(doc.UserFields, userFields);

                int expenseCount = 0;
                foreach (Dictionary<string, object> expense in expenses ?? Enumerable.Empty<Dictionary<string, object>>())
                {
                    if (expenseCount++ > 0)
                        doc.Expenses.Add();
                    doc.Expenses.ExpenseCode = Convert.ToInt32(expense["ExpnsCode"]);
                    doc.Expenses.LineTotal = Convert.ToDouble(expense["LineTotal"]);
                    doc.Expenses.Remarks = expense.TryGetValue("Remarks", out object remarks) ? remarks as string : null;
                }

                int lineCount = 0;
                foreach (MobileTransactionLineRow line in heads.SelectMany(h => h.Lines))
                {
                    if (lineCount++ > 0)
                        doc.Lines.Add();
                    SetLine(doc.Lines, line, lineExpenses);
                    if (HasBaseDocument(line))
                    {
                        doc.Lines.BaseType = (int)line.BaseDocType;
                        doc.Lines.BaseEntry = line.BaseDocEntry;
                        // A negative base line (e.g. the finished product of a production order) links the document only.
                        if (line.BaseDocLine >= 0)
                            doc.Lines.BaseLine = line.BaseDocLine;
                    }
                }

                return RecordAddedOnHeads(transaction, doc.Add(), heads, docType);
            }
        }

        /// <summary>
        /// Writes a mobile transaction line to the current document line: item, quantity in the line's
        /// unit, warehouse, expenses of the line, batches, serials and bins.
        /// </summary>
        internal static void SetLine(Document_Lines docLine, MobileTransactionLineRow line, IEnumerable<Dictionary<string, object>> lineExpenses)
        {
            docLine.ItemCode = line.ItemCode;
            docLine.Quantity = (double)GetQuantityInUnits(line);
            docLine.WarehouseCode = line.WHCode;
            MobileTransactionEntryRow first = line.Entries == null ? null : line.Entries.FirstOrDefault();
            if (first != null && first.UoMAbsEntry > 0)
                docLine.UoMEntry = first.UoMAbsEntry;

            int expenseCount = 0;
            foreach (Dictionary<string, object> expense in (lineExpenses ?? Enumerable.Empty<Dictionary<string, object>>()).Where(e => Equals(e["LineCode"], line.Code)))
            {
                if (expenseCount++ > 0)
                    docLine.Expenses.Add();
                docLine.Expenses.ExpenseCode = Convert.ToInt32(expense["ExpnsCode"]);
                docLine.Expenses.LineTotal = Convert.ToDouble(expense["LineTotal"]);
            }

            int binCount = 0;
            SetEntries(line, docLine.BatchNumbers, docLine.SerialNumbers, (entry, baseLine) =>
            {
                if (entry.BinCodeInternalNumber <= 0)
                    return;
                if (binCount++ > 0)
                    docLine.BinAllocations.Add();
                docLine.BinAllocations.BinAbsEntry = entry.BinCodeInternalNumber;
                docLine.BinAllocations.Quantity = (double)entry.Quantity;
                if (baseLine >= 0)
                    docLine.BinAllocations.SerialAndBatchNumbersBaseLine = baseLine;
            });
        }

        /// <summary>
        /// Writes the entries of a line as batches (one per batch number, quantities summed, dates where
        /// the entry's BatchWrite flags say so) and serials; <paramref name="setBins"/> gets every entry
        /// with the index of its batch or serial line (-1 for neither) to allocate its bins.
        /// </summary>
        internal static void SetEntries(MobileTransactionLineRow line, BatchNumbers batches, SerialNumbers serials, Action<MobileTransactionEntryRow, int> setBins)
        {
            List<string> batchNumbers = new List<string>();
            int serialCount = 0;
            foreach (MobileTransactionEntryRow entry in line.Entries ?? new List<MobileTransactionEntryRow>())
            {
                int baseLine = -1;
                if (!BxCoreUtility.IsEmpty(entry.BatchNumber))
                {
                    baseLine = batchNumbers.IndexOf(entry.BatchNumber);
                    if (baseLine >= 0)
                    {
                        batches.SetCurrentLine(baseLine);
                    }
                    else
                    {
                        if (batchNumbers.Count > 0)
                            batches.Add();
                        baseLine = batchNumbers.Count;
                        batchNumbers.Add(entry.BatchNumber);
                        batches.BatchNumber = entry.BatchNumber;
                        if (entry.BatchWriteExpiryDate)
                            batches.ExpiryDate = entry.BatchExpiryDate;
                        if (entry.BatchWriteManufacturingDate)
                            batches.ManufacturingDate = entry.BatchManufacturingDate;
                        if (entry.BatchWriteAdmissionDate)
                            batches.AddmisionDate = entry.BatchAdmissionDate;
                        if (entry.BatchWriteNotes)
                            batches.Notes = entry.BatchNotes;
                    }
                    batches.Quantity += (double)entry.Quantity;
                }
                else if (!BxCoreUtility.IsEmpty(entry.SerialNumber))
                {
                    if (serialCount > 0)
                        serials.Add();
                    serials.InternalSerialNumber = entry.SerialNumber;
                    baseLine = serialCount++;
                }
                setBins(entry, baseLine);
            }
        }

        /// <summary>True when the line refers to a base document (a type and an entry).</summary>
        internal static bool HasBaseDocument(MobileTransactionLineRow line)
        {
            return line.BaseDocType != VVDocumentTypeEnum.ist_None && line.BaseDocEntry > 0;
        }

        /// <summary>
        /// The quantity of the line in its unit: entries hold base quantities, so each is divided by its
        /// items per unit (0 counts as 1).
        /// </summary>
        internal static decimal GetQuantityInUnits(MobileTransactionLineRow line)
        {
            return (line.Entries ?? new List<MobileTransactionEntryRow>()).Sum(e => e.Quantity / (e.ItemsPerUnit == 0m ? 1m : e.ItemsPerUnit));
        }

        /// <summary>Writes the user fields by name; null writes none.</summary>
        internal static void SetUserFields(UserFields target, Dictionary<string, object> userFields)
        {
            if (userFields == null)
                return;
            foreach (KeyValuePair<string, object> field in userFields)
                target.Fields.Item(field.Key).Value = field.Value;
        }

        /// <summary>Throws the company's last error, prefixed with ***SBO***, when a DI call returned non-zero.</summary>
        internal static void ThrowIfFailed(BxIDALTransaction transaction, int returnCode)
        {
            if (returnCode != 0)
                throw new Exception("***SBO***" + ((BxSBODITransaction)transaction).Company.GetLastErrorDescription());
        }

        /// <summary>
        /// Checks the return code of an Add, records the new document on the heads and sets the heads,
        /// their lines and entries converted.
        /// </summary>
        /// <returns>The DocEntry of the new document.</returns>
        internal static int RecordAddedOnHeads(BxIDALTransaction transaction, int returnCode, List<MobileTransactionHeadRow> heads, VVDocumentTypeEnum docType)
        {
            ThrowIfFailed(transaction, returnCode);
            int docEntry = int.Parse(((BxSBODITransaction)transaction).Company.GetNewObjectKey());
            RecordOnHeads(transaction, docEntry, heads, docType);
            return docEntry;
        }

        /// <summary>Records the document on the heads and sets the heads, their lines and entries converted.</summary>
        internal static void RecordOnHeads(BxIDALTransaction transaction, int docEntry, List<MobileTransactionHeadRow> heads, VVDocumentTypeEnum docType)
        {
            BoMobileTransactionsImpl transactions = BxMobileLMSBOFactoryImpl.Me.GetMobileTransactions(transaction);
            transactions.SetDocumentToHeads(heads, docEntry, docType, false);
            transactions.MobileTransactions_SetHeadAndChildrenToStatus(heads, VVTransactionStatusEnum.tsConverted);
        }

        /// <summary>Closes every base document of <paramref name="baseDocType"/> that the heads' lines refer to, each once.</summary>
        internal static void CloseBaseDocuments(BxIDALTransaction transaction, List<MobileTransactionHeadRow> heads, VVDocumentTypeEnum baseDocType, BoObjectTypes objectType)
        {
            IEnumerable<int> baseDocEntries = heads.SelectMany(h => h.Lines).Where(l => l.BaseDocType == baseDocType && HasBaseDocument(l)).Select(l => l.BaseDocEntry).Distinct();
            foreach (int baseDocEntry in baseDocEntries.ToList())
            {
                using (COMObjRef<Documents> baseDoc = new COMObjRef<Documents>(transaction, objectType))
                {
                    baseDoc.Obj.GetByKey(baseDocEntry);
                    ThrowIfFailed(transaction, baseDoc.Obj.Close());
                }
            }
        }
    }
}
