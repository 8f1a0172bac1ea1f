/*
 * Holds one scanned position as a set of settable properties with no logic of its own. The caller
 * fills in the document, item, quantity, bin, batch and serial values. Only DocEntry and DocLine
 * have starting values of their own. Every other property starts at its type's default: null for
 * strings and the list, 0 for numbers, false for flags and default(DateTime) for dates.
 */
using System;
using System.Collections.Generic;
using BxLibCore;
using BxMobileLMSDataSets;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// One scanned position of a mobile transaction: what <see cref="BoMobileTransactionsImpl"/>
    /// prepares into a head, a line and its entries. Head and line codes are written back.
    /// </summary>
    public class MobileTransactionParameters
    {
        public string HeadCode { get; set; }
        public string LineCode { get; set; }
        public string BusinessLogicUnitID { get; set; }
        public BxMobileLMSDataSet.VVDocumentTypeEnum DocType { get; set; }
        public BxMobileLMSDataSet.VVDocumentTypeEnum BaseDocType { get; set; }
        /// <summary>
        /// Unlike DocEntry and DocLine, the base entry and line start at 0 when the caller leaves
        /// them unset.
        /// </summary>
        public int BaseDocEntry { get; set; }
        public int BaseDocLine { get; set; }
        public string BaseDocCardCode { get; set; }
        public int DocEntry { get; set; } = BxCoreUtility.NULL_Int;
        public int DocLine { get; set; } = BxCoreUtility.NULL_Int;
        public DateTime DocDate { get; set; }
        public int EmployeeID { get; set; }
        public string CardCode { get; set; }
        public string ExternalDocumentNumber { get; set; }
        public string OriginatorSystem { get; set; }
        public string Ref2 { get; set; }
        public string Remarks { get; set; }
        public string POI { get; set; }
        public int FolioNumberFrom { get; set; }
        public int FolioNumberTo { get; set; }
        public bool IsDraft { get; set; }
        public bool IsRejected { get; set; }
        public bool IsSimpleAddMode { get; set; }
        public bool CloseSourceLine { get; set; }
        public string ItemCode { get; set; }
        public string WarehouseCode { get; set; }
        public string ToWarehouseCode { get; set; }
        public string AccountCode { get; set; }
        public string Currency { get; set; }
        public string DistributionRuleCode { get; set; }
        public int PriceListNumber { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal ItemPerMsr { get; set; }
        public int UoMAbsEntry { get; set; }
        public string UoMCode { get; set; }
        public string BinCode { get; set; }
        public int BinInternalNumber { get; set; }
        public string ToBinCode { get; set; }
        public int ToBinInternalNumber { get; set; }
        public string BatchNum { get; set; }
        public string BatchDetails { get; set; }
        public string BatchAttribute1 { get; set; }
        public string BatchAttribute2 { get; set; }
        /// <summary>
        /// The date properties start at default(DateTime) when unset. BxDataRow.Set writes NULL
        /// only for a value equal to BxCoreUtility.NULL_Date, so an unset date is not turned into
        /// NULL by that rule.
        /// </summary>
        public DateTime BatchExpiryDate { get; set; }
        public DateTime BatchManufacturingDate { get; set; }
        /// <summary>
        /// SerialNumbers starts as null, not as an empty list, so code that enumerates it must
        /// check for null first.
        /// </summary>
        public List<string> SerialNumbers { get; set; }
        public string SerialDetails { get; set; }
        public string SerialAttribute1 { get; set; }
        public string SerialAttribute2 { get; set; }
        public DateTime SerialExpiryDate { get; set; }
        public DateTime SerialManufacturingDate { get; set; }
        public string Location { get; set; }
    }
}
