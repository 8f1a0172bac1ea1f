using System.Data;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Printers, the printers of employees, layout sets and printer layouts.
    /// </summary>
    public class BoPrintersImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoPrintersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The printer with the code, or null; with onlyActive an inactive printer is not found.</summary>
        public virtual PrintersRow GetPrinterByCode(string code, bool onlyActive)
        {
            return QueryPrinters("[Printers].[Code] = @p0", code, onlyActive).FirstOrDefault();
        }

        public virtual PrintersDataTable QueryAllPrinters(bool onlyActive)
        {
            return QueryPrinters(null, null, onlyActive);
        }

        /// <summary>The printers assigned to the employee (EmployeePrinters).</summary>
        public virtual PrintersDataTable QueryPrintersForEmployeeID(int employeeID, bool onlyActive)
        {
            return QueryPrinters("EXISTS (SELECT 1 FROM [EmployeePrinters] WHERE [EmployeePrinters].[PrinterCode] = [Printers].[Code]"
                + " AND [EmployeePrinters].[EmployeeID] = @p0)", employeeID, onlyActive);
        }

        public virtual EmployeePrintersDataTable QueryEmployeePrintersForEmployeeID(int employeeID)
        {
            return Query<EmployeePrintersDataTable>(BxMobileLMSDataSet.Me.EmployeePrinters, "[EmployeeID] = @p0", employeeID);
        }

        /// <summary>The layout set with the code, or null.</summary>
        public virtual PrintingLayoutSetRow GetLayoutSetByCode(string code)
        {
            return Query<PrintingLayoutSetDataTable>(BxMobileLMSDataSet.Me.PrintingLayoutSet, "[Code] = @p0", code).FirstOrDefault();
        }

        public virtual PrintingLayoutSetDataTable QueryAllLayoutSets()
        {
            return Query<PrintingLayoutSetDataTable>(BxMobileLMSDataSet.Me.PrintingLayoutSet, null);
        }

        /// <summary>The layout sets that have a layout of the printer (PrinterLayouts).</summary>
        public virtual PrintingLayoutSetDataTable QueryLayoutSetsForPrinter(string printerCode)
        {
            return Query<PrintingLayoutSetDataTable>(BxMobileLMSDataSet.Me.PrintingLayoutSet, "EXISTS (SELECT 1 FROM [PrinterLayouts]"
                + " WHERE [PrinterLayouts].[LayoutSetCode] = [PrintingLayoutSet].[Code] AND [PrinterLayouts].[PrinterCode] = @p0)", printerCode);
        }

        public virtual PrinterLayoutsDataTable QueryAllPrinterLayouts()
        {
            return Query<PrinterLayoutsDataTable>(BxMobileLMSDataSet.Me.PrinterLayouts, null);
        }

        public virtual PrinterLayoutsDataTable QueryPrinterLayoutsForPrinter(string printerCode)
        {
            return Query<PrinterLayoutsDataTable>(BxMobileLMSDataSet.Me.PrinterLayouts, "[PrinterCode] = @p0", printerCode);
        }

        public virtual PrinterLayoutsDataTable QueryPrinterLayoutsForLayoutSet(string layoutSetCode)
        {
            return Query<PrinterLayoutsDataTable>(BxMobileLMSDataSet.Me.PrinterLayouts, "[LayoutSetCode] = @p0", layoutSetCode);
        }

        /// <summary>Writes the printers as their row states say (see <see cref="WriteRows"/>).</summary>
        public virtual void UpdatePrinters(PrintersDataTable printers, BxISequenceService seq)
        {
            WriteRows(printers, seq);
        }

        /// <summary>The rows of the table (but those marked deleted) become the employee's printers, in place of the ones it had.</summary>
        public virtual void UpdatePrintersForEmployeeID(int employeeID, EmployeePrintersDataTable empPrinters, BxISequenceService seq)
        {
            ReplaceRows(empPrinters, "EmployeeID", employeeID, seq);
        }

        /// <summary>Writes the layout sets as their row states say (see <see cref="WriteRows"/>).</summary>
        public virtual void UpdateLayoutSets(PrintingLayoutSetDataTable layoutSets, BxISequenceService seq)
        {
            WriteRows(layoutSets, seq);
        }

        /// <summary>The rows of the table (but those marked deleted) become the printer's layouts, in place of the ones it had.</summary>
        public virtual void UpdatePrinterLayouts(string printerCode, PrinterLayoutsDataTable layouts, BxISequenceService seq)
        {
            ReplaceRows(layouts, "PrinterCode", printerCode, seq);
        }

        private PrintersDataTable QueryPrinters(string filter, object value, bool onlyActive)
        {
            if (onlyActive)
                filter = (filter == null ? "" : filter + " AND ") + "[Printers].[Active] = @p1";
            return Query<PrintersDataTable>(BxMobileLMSDataSet.Me.Printers, filter, value, true);
        }

        /// <summary>The rows of the table that match the filter (none: all), in the numeric order of their codes.</summary>
        private T Query<T>(DataTable table, string filter, params object[] values) where T : DataTable, new()
        {
            string sql = "SELECT * FROM " + BxCoreUtility.QDBTableName(table) + (filter == null ? "" : " WHERE " + filter)
                + " ORDER BY " + BxCoreUtility.QDBColumnNameWithLeadingZeros(table.Columns["Code"]);
            return myTransaction.QueryDataTableWithParameters<T>(sql, values);
        }

        /// <summary>
        /// Added rows are inserted (see <see cref="InsertRow"/>), modified rows updated and rows
        /// marked deleted deleted by their original code; unchanged rows are left as they are.
        /// </summary>
        private void WriteRows(DataTable table, BxISequenceService seq)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Added)
                    InsertRow(row, seq);
                else if (row.RowState == DataRowState.Modified)
                    myTransaction.UpdateDataRow(row);
                else if (row.RowState == DataRowState.Deleted)
                    DeleteRows(table, "Code", row["Code", DataRowVersion.Original]);
            }
        }

        private void ReplaceRows(DataTable table, string ownerColumn, object owner, BxISequenceService seq)
        {
            DeleteRows(table, ownerColumn, owner);
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                row[ownerColumn] = owner;
                InsertRow(row, seq);
            }
        }

        /// <summary>A row without a code takes the next number of the sequence service as code (and as name when it has none).</summary>
        private void InsertRow(DataRow row, BxISequenceService seq)
        {
            if (BxCoreUtility.IsEmpty(row["Code"] as string))
                BxCoreUtility.SetCodeAndName(row, seq.GetNextNumber(), true);
            myTransaction.InsertDataRow(row);
        }

        private void DeleteRows(DataTable table, string column, object value)
        {
            using (myTransaction.GetRecordset("DELETE FROM " + BxCoreUtility.QDBTableName(table) + " WHERE [" + column + "] = @p0", value))
            {
            }
        }
    }
}
