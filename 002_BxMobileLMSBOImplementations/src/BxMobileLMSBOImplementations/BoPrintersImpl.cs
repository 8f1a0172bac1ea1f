using System;
using System.Collections.Generic;
using BxDALInterfaces;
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

        public virtual PrintersRow GetPrinterByCode(string code, bool onlyActive)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrintersDataTable QueryAllPrinters(bool onlyActive)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrintersDataTable QueryPrintersForEmployeeID(int employeeID, bool onlyActive)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual EmployeePrintersDataTable QueryEmployeePrintersForEmployeeID(int employeeID)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrintingLayoutSetRow GetLayoutSetByCode(string code)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrintingLayoutSetDataTable QueryAllLayoutSets()
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrintingLayoutSetDataTable QueryLayoutSetsForPrinter(string printerCode)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrinterLayoutsDataTable QueryAllPrinterLayouts()
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrinterLayoutsDataTable QueryPrinterLayoutsForPrinter(string printerCode)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual PrinterLayoutsDataTable QueryPrinterLayoutsForLayoutSet(string layoutSetCode)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual void UpdatePrinters(PrintersDataTable printers, BxISequenceService seq)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual void UpdatePrintersForEmployeeID(int employeeID, EmployeePrintersDataTable empPrinters, BxISequenceService seq)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual void UpdateLayoutSets(PrintingLayoutSetDataTable layoutSets, BxISequenceService seq)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual void UpdatePrinterLayouts(string printerCode, PrinterLayoutsDataTable layouts, BxISequenceService seq)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
