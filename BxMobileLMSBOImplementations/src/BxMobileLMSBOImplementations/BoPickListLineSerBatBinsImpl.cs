using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// The serial, batch and bin rows of pick list lines.
    /// </summary>
    public class BoPickListLineSerBatBinsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPickListLineSerBatBinsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// The serial, batch and bin rows (PKL2) of the given lines of the pick lists (all lines when
        /// <paramref name="lineNumbers"/> is null): the batch or the serial number, as the line's item is managed,
        /// the bin code and the line's warehouse. A line without such rows has one row without bin and quantity.
        /// The lines come from <see cref="BoPickListLinesImpl.GetForDocEntries"/>, already of the branch.
        /// </summary>
        public virtual List<PickLists_SerialBatchBinDetailsRow> GetForPickLists(List<int> pickEntries, List<PickLists_LinesRow> pickListLines, List<int> lineNumbers, int branchId)
        {
            var parameters = new List<object>();
            var rows = myTransaction.QueryDataTableWithParameters<PickLists_SerialBatchBinDetailsDataTable>(
                "SELECT [PKL1].[AbsEntry], [PKL1].[PickEntry], [PKL2].[SnBMDAbs], [PKL2].[BinAbs], [PKL2].[PickQtty], [OBTN].[DistNumber] AS [BatchNumberTrans],"
                + " [OSRN].[MnfSerial] AS [SerialNumberTrans], [OBIN].[BinCode] AS [BinLocationCodeTrans]"
                + " FROM [PKL1] LEFT JOIN [PKL2] ON [PKL2].[AbsEntry] = [PKL1].[AbsEntry] AND [PKL2].[PickEntry] = [PKL1].[PickEntry]"
                + " LEFT JOIN [OBTN] ON [OBTN].[AbsEntry] = [PKL2].[SnBMDAbs] LEFT JOIN [OSRN] ON [OSRN].[AbsEntry] = [PKL2].[SnBMDAbs]"
                + " LEFT JOIN [OBIN] ON [OBIN].[AbsEntry] = [PKL2].[BinAbs]"
                + " WHERE [PKL1].[AbsEntry] IN (" + BxCoreUtility.Parameters(parameters, pickEntries) + ") ORDER BY [PKL1].[AbsEntry], [PKL1].[PickEntry]", parameters.ToArray());

            var result = new List<PickLists_SerialBatchBinDetailsRow>();
            foreach (PickLists_SerialBatchBinDetailsRow row in rows)
            {
                PickLists_LinesRow line = pickListLines.FirstOrDefault(l => l.AbsoluteEntrySBO == row.AbsoluteEntrySBO && l.LineNumberSBO == row.LineNumberSBO);
                if (line == null || (lineNumbers != null && !lineNumbers.Contains(row.LineNumberSBO)))
                    continue;
                row.WarehouseCodeTrans = line.WarehouseCodeTrans;
                if (!line.ManageBatchNumbersTrans)
                    row.BatchNumberTrans = null;
                if (!line.ManageSerialNumbersTrans)
                    row.SerialNumberTrans = null;
                result.Add(row);
            }
            return result;
        }
    }
}
