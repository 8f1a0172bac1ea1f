using System;
using System.Collections.Generic;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxDALforADONET;
using BxLibCore;
using BxMobileLMSDataSets;
using SAPbobsCOM;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Posts inventory transfers through the DI API.
    /// </summary>
    public class BoInventoryTransfersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoInventoryTransfersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Posts the head as one stock transfer: each line moves its quantity from its warehouse (and the
        /// entries' bins) to its target warehouse (and target bins); a line based on an inventory transfer
        /// request is linked to it. The user fields are not written when <paramref name="udfDisableForDocTypeARAndSTS"/>
        /// (setting BXCUVTD) disables them for stock transfers. Callers post no drafts (<paramref name="asDraft"/> is
        /// always false) and pass no expenses, which stock transfers do not carry.
        /// </summary>
        /// <returns>The DocEntry of the stock transfer.</returns>
        public virtual int StockTransfer_Post(MobileTransactionHeadRow transactionHeadRow, int empId, bool asDraft, Dictionary<string, object> userFields, List<Dictionary<string, object>> headAdditionalExpenses, BxADONETSequenceService seq, int branchId, bool udfDisableForDocTypeARAndSTS)
        {
            using (COMObjRef<StockTransfer> transfer = new COMObjRef<StockTransfer>(myTransaction, BoObjectTypes.oStockTransfer))
            {
                StockTransfer doc = transfer.Obj;
                if (!BxCoreUtility.IsEmpty(transactionHeadRow.CardCode))
                    doc.CardCode = transactionHeadRow.CardCode;
                if (!BxMobileLMSDataSetUtils.IsNullDate(transactionHeadRow.DocDate))
                    doc.DocDate = transactionHeadRow.DocDate;
                doc.Comments = transactionHeadRow.Remarks;
                if (!udfDisableForDocTypeARAndSTS)
                    BoPostingHelper.SetUserFields(doc.UserFields, userFields);

                int lineCount = 0;
                foreach (MobileTransactionLineRow line in transactionHeadRow.Lines)
                {
                    if (lineCount++ > 0)
                    {
                        doc.Lines.Add();
                    }
                    else
                    {
                        doc.FromWarehouse = line.WHCode;
                        doc.ToWarehouse = line.ToWHCode;
                    }
                    StockTransfer_Lines docLine = doc.Lines;
                    docLine.ItemCode = line.ItemCode;
                    docLine.Quantity = (double)BoPostingHelper.GetQuantityInUnits(line);
                    docLine.FromWarehouseCode = line.WHCode;
                    docLine.WarehouseCode = line.ToWHCode;
                    if (line.BaseDocType == VVDocumentTypeEnum.ist_StockTransferRequest && BoPostingHelper.HasBaseDocument(line))
                    {
                        docLine.BaseType = InvBaseDocTypeEnum.InventoryTransferRequest;
                        docLine.BaseEntry = line.BaseDocEntry;
                        docLine.BaseLine = line.BaseDocLine;
                    }

                    int binCount = 0;
                    BoPostingHelper.SetEntries(line, docLine.BatchNumbers, docLine.SerialNumbers, (entry, baseLine) =>
                    {
                        foreach (Tuple<int, BinActionTypeEnum> bin in new[] { Tuple.Create(entry.BinCodeInternalNumber, BinActionTypeEnum.batFromWarehouse), Tuple.Create(entry.ToBinCodeInternalNumber, BinActionTypeEnum.batToWarehouse) })
                        {
                            if (bin.Item1 <= 0)
                                continue;
                            if (binCount++ > 0)
                                docLine.BinAllocations.Add();
                            docLine.BinAllocations.BinAbsEntry = bin.Item1;
                            docLine.BinAllocations.BinActionType = bin.Item2;
                            docLine.BinAllocations.Quantity = (double)entry.Quantity;
                            if (baseLine >= 0)
                                docLine.BinAllocations.SerialAndBatchNumbersBaseLine = baseLine;
                        }
                    });
                }

                return BoPostingHelper.RecordAddedOnHeads(myTransaction, doc.Add(), new List<MobileTransactionHeadRow> { transactionHeadRow }, VVDocumentTypeEnum.itInventoryTransfer);
            }
        }
    }
}
