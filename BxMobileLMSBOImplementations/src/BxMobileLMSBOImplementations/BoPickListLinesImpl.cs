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
    /// Pick list lines (PKL1).
    /// </summary>
    public class BoPickListLinesImpl
    {
        // The base documents of pick list lines by base object (sales orders, A/R invoices, transfer
        // requests, production orders): the line table and the header table, under the column names the
        // query reads. A transfer request line is picked from its from warehouse.
        private static readonly string[][] BaseDocuments =
        {
            new[] { "17", "[RDR1]", "[ORDR]" },
            new[] { "13", "[INV1]", "[OINV]" },
            new[] { "1250000001", "(SELECT [DocEntry], [LineNum], [ItemCode], [FromWhsCod] AS [WhsCode], [UomEntry], [UomCode], [NumPerMsr] FROM [WTQ1])", "[OWTQ]" },
            new[] { "202", "(SELECT [DocEntry], [LineNum], [ItemCode], [wareHouse] AS [WhsCode], NULL AS [UomEntry], NULL AS [UomCode], NULL AS [NumPerMsr] FROM [WOR1])",
                "(SELECT [DocEntry], NULL AS [CardCode] FROM [OWOR])" }
        };

        private readonly BxIDALTransaction myTransaction;

        public BoPickListLinesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// The lines of the given pick lists, by pick list and line number, with the ...Trans fields taken from
        /// their base document lines: item, its name and its management by batches or serials, warehouse, unit
        /// and items per unit, and the business partner of the base document. Of the branch, by the warehouse
        /// of the base line, when one is given and the company has business places.
        /// </summary>
        public virtual List<PickLists_LinesRow> GetForDocEntries(List<int> pickEntries, int branchId)
        {
            bool byBranch = branchId > 0 && !BxMobileLMSBOFactoryImpl.Me.GetGeneral(myTransaction).SkipBranchInConditions;
            var parameters = new List<object>();
            var selects = new List<string>();
            foreach (string[] baseDocument in BaseDocuments)
            {
                selects.Add("SELECT [PKL1].*, H.[CardCode] AS [CardCodeTrans], [OCRD].[CardName] AS [CardNameTrans], L.[ItemCode] AS [ItemCodeTrans],"
                    + " [OITM].[ItemName] AS [ItemNameTrans], L.[WhsCode] AS [WarehouseCodeTrans], L.[UomCode] AS [UoMCodeTrans], L.[UomEntry] AS [UoMAbsEntry],"
                    + " L.[NumPerMsr] AS [ItemsPerUnit], [OITM].[ManBtchNum] AS [ManageBatchNumbersTrans], [OITM].[ManSerNum] AS [ManageSerialNumbersTrans]"
                    + " FROM [PKL1] INNER JOIN " + baseDocument[1] + " L ON L.[DocEntry] = [PKL1].[OrderEntry] AND L.[LineNum] = [PKL1].[OrderLine]"
                    + " INNER JOIN " + baseDocument[2] + " H ON H.[DocEntry] = L.[DocEntry]"
                    + " LEFT JOIN [OCRD] ON [OCRD].[CardCode] = H.[CardCode] LEFT JOIN [OITM] ON [OITM].[ItemCode] = L.[ItemCode]"
                    + " WHERE [PKL1].[BaseObject] = " + baseDocument[0] + " AND [PKL1].[AbsEntry] IN (" + BxCoreUtility.Parameters(parameters, pickEntries) + ")"
                    + (byBranch ? " AND L.[WhsCode] IN (SELECT [WhsCode] FROM [OWHS] WHERE [BPLid] = " + BxCoreUtility.Parameter(parameters, branchId) + ")" : ""));
            }
            return myTransaction.QueryDataTableWithParameters<PickLists_LinesDataTable>(string.Join(" UNION ALL ", selects) + " ORDER BY [AbsEntry], [PickEntry]",
                parameters.ToArray()).ToList();
        }
    }
}
