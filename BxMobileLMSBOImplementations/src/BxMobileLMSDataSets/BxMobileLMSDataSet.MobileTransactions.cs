/*
 * Typed tables and rows hold mobile transactions: a head, its lines and the entries under each
 * line, plus a separate table of picking data. Each table hands its base class a schema string of
 * name:type column specs, and each row property reads or writes one of those columns by name
 * through the BxDataRow accessor whose letter matches the type letter (s with S, i with I, t with
 * T, b with B, d with D, f with F). Lines and entries refer to their parents only through the
 * HeadCode and LineCode string columns. The object links Lines and Entries are plain properties
 * that stay null until a caller fills them. A column's name appears in the schema string, in its
 * row property and sometimes in a Column property, so renaming or adding a column means changing
 * all of them together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxLibCore;

namespace BxMobileLMSDataSets
{
    public partial class BxMobileLMSDataSet
    {
        /// <summary>
        /// Table of transaction heads, one row per mobile transaction; its lines point back to a
        /// head by holding its Code in their HeadCode column.
        /// </summary>
        public class MobileTransactionHeadDataTable : BxDataTable<MobileTransactionHeadRow>
        {
            /// <summary>
            /// The schema string is split with + only to keep lines short; each part ends in a
            /// space, and without that space two column specs would run together into one.
            /// CreationTime, PostingTime and ProcessingTime are declared i, yet the row reads them
            /// through Time as BxTime.
            /// </summary>
            public MobileTransactionHeadDataTable() : base("MobileTransactionHead",
                "Code:s50! Name:s50 BusinessLogicUnitID:s CardCode:s CardName:s* DocDate:t DocType:i DocEntry:i DocNumber:i " +
                "ExternalDocNumber:s IsDraft:b OriginatorSystem:s CreationDate:t CreationTime:i PostingDate:t PostingTime:i " +
                "ProcessingDate:t ProcessingTime:i ProcessingErrorMessage:s ProcessingHasError:b ProcessingRetryCount:i " +
                "Ref2:s Remarks:s TransactionStatus:i EmployeeID:i POI:s FolioNoFrom:i FolioNoTo:i " +
                "LineCountTrans:i* BaseDocTypeTrans:i*")
            {
            }

            /// <summary>
            /// DataColumnCollection's string indexer returns null for an unknown name, so a
            /// misspelled name in these properties shows up as a null column rather than as an
            /// exception here.
            /// </summary>
            public DataColumn CodeColumn => Columns["Code"];
            public DataColumn DocEntryColumn => Columns["DocEntry"];
            public DataColumn DocNumberColumn => Columns["DocNumber"];
            public DataColumn DocTypeColumn => Columns["DocType"];
            public DataColumn EmployeeIDColumn => Columns["EmployeeID"];
            public DataColumn IsDraftColumn => Columns["IsDraft"];
            public DataColumn ProcessingDateColumn => Columns["ProcessingDate"];
            public DataColumn ProcessingErrorMessageColumn => Columns["ProcessingErrorMessage"];
            public DataColumn ProcessingHasErrorColumn => Columns["ProcessingHasError"];
            public DataColumn ProcessingRetryCountColumn => Columns["ProcessingRetryCount"];
            public DataColumn ProcessingTimeColumn => Columns["ProcessingTime"];
            public DataColumn TransactionStatusColumn => Columns["TransactionStatus"];

            /// <summary>
            /// DataTable.NewRow only creates a detached row with this table's columns; the caller
            /// fills it and must add it with Rows.Add before it belongs to the table.
            /// </summary>
            public MobileTransactionHeadRow NewMobileTransactionHeadRow()
            {
                // The cast throws InvalidCastException if the row the table creates is not a
                // MobileTransactionHeadRow.
                return (MobileTransactionHeadRow)NewRow();
            }
        }

        /// <summary>
        /// Apart from Lines, the row keeps no values of its own; every property is a view over the
        /// DataRow's column values, so it reads whatever is currently stored.
        /// </summary>
        public class MobileTransactionHeadRow : BxDataRow
        {
            /// <summary>
            /// Only a DataTable can supply a DataRowBuilder, so rows of this type come from the
            /// table's NewRow and are not constructed directly.
            /// </summary>
            public MobileTransactionHeadRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public string Name { get => S("Name"); set => Set("Name", value); }
            public string BusinessLogicUnitID { get => S("BusinessLogicUnitID"); set => Set("BusinessLogicUnitID", value); }
            public string CardCode { get => S("CardCode"); set => Set("CardCode", value); }
            public string CardName { get => S("CardName"); set => Set("CardName", value); }
            public DateTime DocDate { get => T("DocDate"); set => Set("DocDate", value); }
            /// <summary>
            /// The stored int is cast to the enum without a check, so a number that no
            /// VVDocumentTypeEnum member carries still reads back without error; the setter stores
            /// the member's int value.
            /// </summary>
            public VVDocumentTypeEnum DocType { get => (VVDocumentTypeEnum)I("DocType"); set => Set("DocType", (int)value); }
            public int DocEntry { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocNumber { get => I("DocNumber"); set => Set("DocNumber", value); }
            public string ExternalDocNumber { get => S("ExternalDocNumber"); set => Set("ExternalDocNumber", value); }
            public bool IsDraft { get => B("IsDraft"); set => Set("IsDraft", value); }
            public string OriginatorSystem { get => S("OriginatorSystem"); set => Set("OriginatorSystem", value); }
            public DateTime CreationDate { get => T("CreationDate"); set => Set("CreationDate", value); }
            /// <summary>
            /// The column is declared as an int in the schema, but the getter hands it out as a
            /// BxTime and the setter passes a BxTime to Set.
            /// </summary>
            public BxTime CreationTime { get => Time("CreationTime"); set => Set("CreationTime", value); }
            public DateTime PostingDate { get => T("PostingDate"); set => Set("PostingDate", value); }
            public BxTime PostingTime { get => Time("PostingTime"); set => Set("PostingTime", value); }
            public DateTime ProcessingDate { get => T("ProcessingDate"); set => Set("ProcessingDate", value); }
            public BxTime ProcessingTime { get => Time("ProcessingTime"); set => Set("ProcessingTime", value); }
            public string ProcessingErrorMessage { get => S("ProcessingErrorMessage"); set => Set("ProcessingErrorMessage", value); }
            public bool ProcessingHasError { get => B("ProcessingHasError"); set => Set("ProcessingHasError", value); }
            public int ProcessingRetryCount { get => I("ProcessingRetryCount"); set => Set("ProcessingRetryCount", value); }
            public string Ref2 { get => S("Ref2"); set => Set("Ref2", value); }
            public string Remarks { get => S("Remarks"); set => Set("Remarks", value); }
            /// <summary>
            /// Stored as an int, like DocType;
            /// BxMobileLMSDataSetUtils.GetTransactionStateOpenListAsInt gives the ints for
            /// tsNotPrepared and tsPending, which can be compared with this column.
            /// </summary>
            public VVTransactionStatusEnum TransactionStatus { get => (VVTransactionStatusEnum)I("TransactionStatus"); set => Set("TransactionStatus", (int)value); }
            public int EmployeeID { get => I("EmployeeID"); set => Set("EmployeeID", value); }
            public string POI { get => S("POI"); set => Set("POI", value); }
            public int FolioNoFrom { get => I("FolioNoFrom"); set => Set("FolioNoFrom", value); }
            public int FolioNoTo { get => I("FolioNoTo"); set => Set("FolioNoTo", value); }
            public int LineCountTrans { get => I("LineCountTrans"); set => Set("LineCountTrans", value); }
            public VVDocumentTypeEnum BaseDocTypeTrans { get => (VVDocumentTypeEnum)I("BaseDocTypeTrans"); set => Set("BaseDocTypeTrans", (int)value); }

            /// <summary>The head's lines, when they were loaded.</summary>
            public List<MobileTransactionLineRow> Lines { get; set; }
        }

        /// <summary>
        /// Table of transaction lines; each line holds its head's Code in HeadCode, and its entries
        /// hold this line's Code in LineCode.
        /// </summary>
        public class MobileTransactionLineDataTable : BxDataTable<MobileTransactionLineRow>
        {
            /// <summary>
            /// HeadCode is declared s50, like the head's Code it holds. As in the head table, each
            /// + part ends in a space so that the column specs stay separate.
            /// </summary>
            public MobileTransactionLineDataTable() : base("MobileTransactionLine",
                "Code:s50! Name:s50 HeadCode:s50 BaseDocType:i BaseDocEntry:i BaseDocLine:i BaseCardCode:s CloseSourceLine:b " +
                "Currency:s DistributionRuleCode:s AccountCode:s DocType:i DocEntry:i DocLine:i ItemCode:s PriceListNumber:i " +
                "WHCode:s ToWHCode:s TransactionStatus:i UnitPrice:d PickListID:i " +
                "ItemNameTrans:s* ManageBatchNumbersTrans:b* ManageSerialNumbersTrans:b* BaseDocNumberTrans:i* " +
                "EntryCountTrans:i* TotalEntryQuantityTrans:d*")
            {
            }

            public DataColumn BaseDocEntryColumn => Columns["BaseDocEntry"];
            public DataColumn BaseDocLineColumn => Columns["BaseDocLine"];
            public DataColumn BaseDocTypeColumn => Columns["BaseDocType"];
            public DataColumn CodeColumn => Columns["Code"];
            public DataColumn DocEntryColumn => Columns["DocEntry"];
            public DataColumn DocLineColumn => Columns["DocLine"];
            public DataColumn DocTypeColumn => Columns["DocType"];
            public DataColumn HeadCodeColumn => Columns["HeadCode"];
            public DataColumn ItemCodeColumn => Columns["ItemCode"];
            public DataColumn ManageBatchNumbersTransColumn => Columns["ManageBatchNumbersTrans"];
            public DataColumn ManageSerialNumbersTransColumn => Columns["ManageSerialNumbersTrans"];
            public DataColumn ToWHCodeColumn => Columns["ToWHCode"];
            public DataColumn TransactionStatusColumn => Columns["TransactionStatus"];
            public DataColumn WHCodeColumn => Columns["WHCode"];

            /// <summary>
            /// Returns a detached row, as in the head table; it joins the table only after
            /// Rows.Add.
            /// </summary>
            public MobileTransactionLineRow NewMobileTransactionLineRow()
            {
                return (MobileTransactionLineRow)NewRow();
            }
        }

        /// <summary>
        /// As with the head row, every property except Entries reads and writes a column of the
        /// underlying DataRow by name.
        /// </summary>
        public class MobileTransactionLineRow : BxDataRow
        {
            public MobileTransactionLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public string Name { get => S("Name"); set => Set("Name", value); }
            public string HeadCode { get => S("HeadCode"); set => Set("HeadCode", value); }
            /// <summary>
            /// Read through an unchecked enum cast; the setter stores the member's int value.
            /// </summary>
            public VVDocumentTypeEnum BaseDocType { get => (VVDocumentTypeEnum)I("BaseDocType"); set => Set("BaseDocType", (int)value); }
            public int BaseDocEntry { get => I("BaseDocEntry"); set => Set("BaseDocEntry", value); }
            public int BaseDocLine { get => I("BaseDocLine"); set => Set("BaseDocLine", value); }
            public string BaseCardCode { get => S("BaseCardCode"); set => Set("BaseCardCode", value); }
            public bool CloseSourceLine { get => B("CloseSourceLine"); set => Set("CloseSourceLine", value); }
            public string Currency { get => S("Currency"); set => Set("Currency", value); }
            public string DistributionRuleCode { get => S("DistributionRuleCode"); set => Set("DistributionRuleCode", value); }
            public string AccountCode { get => S("AccountCode"); set => Set("AccountCode", value); }
            public VVDocumentTypeEnum DocType { get => (VVDocumentTypeEnum)I("DocType"); set => Set("DocType", (int)value); }
            public int DocEntry { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocLine { get => I("DocLine"); set => Set("DocLine", value); }
            public string ItemCode { get => S("ItemCode"); set => Set("ItemCode", value); }
            public int PriceListNumber { get => I("PriceListNumber"); set => Set("PriceListNumber", value); }
            public string WHCode { get => S("WHCode"); set => Set("WHCode", value); }
            public string ToWHCode { get => S("ToWHCode"); set => Set("ToWHCode", value); }
            public VVTransactionStatusEnum TransactionStatus { get => (VVTransactionStatusEnum)I("TransactionStatus"); set => Set("TransactionStatus", (int)value); }
            /// <summary>
            /// Declared d in the schema, so the value is read and written as a decimal through D.
            /// </summary>
            public decimal UnitPrice { get => D("UnitPrice"); set => Set("UnitPrice", value); }
            public int PickListID { get => I("PickListID"); set => Set("PickListID", value); }
            public string ItemNameTrans { get => S("ItemNameTrans"); set => Set("ItemNameTrans", value); }
            public bool ManageBatchNumbersTrans { get => B("ManageBatchNumbersTrans"); set => Set("ManageBatchNumbersTrans", value); }
            public bool ManageSerialNumbersTrans { get => B("ManageSerialNumbersTrans"); set => Set("ManageSerialNumbersTrans", value); }
            public int BaseDocNumberTrans { get => I("BaseDocNumberTrans"); set => Set("BaseDocNumberTrans", value); }
            public int EntryCountTrans { get => I("EntryCountTrans"); set => Set("EntryCountTrans", value); }
            /// <summary>
            /// A stored column, separate from the computed Quantity below: nothing in this class
            /// keeps the two equal. Quantity adds up the Quantity of every loaded entry, including
            /// entries with IsRejected set; for entries of 4 and 1.5 it gives 5.5, and while
            /// Entries is null it gives 0 rather than throwing.
            /// </summary>
            public decimal TotalEntryQuantityTrans { get => D("TotalEntryQuantityTrans"); set => Set("TotalEntryQuantityTrans", value); }

            /// <summary>The line's entries, when they were loaded.</summary>
            public List<MobileTransactionEntryRow> Entries { get; set; }

            /// <summary>The quantity of the line: the sum of its loaded entries.</summary>
            public decimal Quantity => Entries == null ? 0m : Entries.Sum(e => e.Quantity);
        }

        /// <summary>
        /// Table of transaction entries; each entry names both its head (HeadCode) and its line
        /// (LineCode), so entries can be selected by head without going through the lines.
        /// </summary>
        public class MobileTransactionEntryDataTable : BxDataTable<MobileTransactionEntryRow>
        {
            /// <summary>
            /// HeadCode and LineCode are both s50, matching the Code columns they hold. The five
            /// columns whose names end in Trans come last, each marked with *.
            /// </summary>
            public MobileTransactionEntryDataTable() : base("MobileTransactionEntry",
                "Code:s50! Name:s50 HeadCode:s50 LineCode:s50 ItemCode:s DocType:i DocEntry:i DocLine:i BatchNumber:s SerialNumber:s " +
                "BinCode:s BinCodeInternalNumber:i ToBinCode:s ToBinCodeInternalNumber:i EmployeeID:i ItemsPerUnit:d Quantity:d " +
                "IsRejected:b UoMAbsEntry:i UoMCode:s BatchExpiryDate:t BatchManufacturingDate:t BatchAdmissionDate:t BatchNotes:s " +
                "BatchAttribute1:s BatchAttribute2:s SerialExpiryDate:t SerialManufacturingDate:t SerialNotes:s SerialAttribute1:s " +
                "SerialAttribute2:s Location:s BatchWriteAdmissionDate:b BatchWriteExpiryDate:b BatchWriteManufacturingDate:b " +
                "BatchWriteNotes:b TransactionStatus:i " +
                "ItemNameTrans:s* ManageBatchNumbersTrans:b* ManageSerialNumbersTrans:b* WHCodeTrans:s* ToWHCodeTrans:s*")
            {
            }

            /// <summary>
            /// As in the other tables, an unknown name returns null from Columns rather than
            /// throwing.
            /// </summary>
            public DataColumn BinCodeInternalNumberColumn => Columns["BinCodeInternalNumber"];
            public DataColumn CodeColumn => Columns["Code"];
            public DataColumn DocTypeColumn => Columns["DocType"];
            public DataColumn EmployeeIDColumn => Columns["EmployeeID"];
            public DataColumn HeadCodeColumn => Columns["HeadCode"];
            public DataColumn ItemCodeColumn => Columns["ItemCode"];
            public DataColumn LineCodeColumn => Columns["LineCode"];
            public DataColumn SerialNumberColumn => Columns["SerialNumber"];
            public DataColumn TransactionStatusColumn => Columns["TransactionStatus"];

            public MobileTransactionEntryRow NewMobileTransactionEntryRow()
            {
                // The cast throws if the table creates a row of another type; the row it returns
                // is detached until Rows.Add.
                return (MobileTransactionEntryRow)NewRow();
            }
        }

        /// <summary>
        /// Each property maps one column of the entry schema by name; all of them are views over
        /// the DataRow, and this row holds no collection of its own.
        /// </summary>
        public class MobileTransactionEntryRow : BxDataRow
        {
            public MobileTransactionEntryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public string Name { get => S("Name"); set => Set("Name", value); }
            public string HeadCode { get => S("HeadCode"); set => Set("HeadCode", value); }
            public string LineCode { get => S("LineCode"); set => Set("LineCode", value); }
            public string ItemCode { get => S("ItemCode"); set => Set("ItemCode", value); }
            /// <summary>
            /// An unchecked enum cast, as on the head and line rows.
            /// </summary>
            public VVDocumentTypeEnum DocType { get => (VVDocumentTypeEnum)I("DocType"); set => Set("DocType", (int)value); }
            public int DocEntry { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocLine { get => I("DocLine"); set => Set("DocLine", value); }
            public string BatchNumber { get => S("BatchNumber"); set => Set("BatchNumber", value); }
            public string SerialNumber { get => S("SerialNumber"); set => Set("SerialNumber", value); }
            public string BinCode { get => S("BinCode"); set => Set("BinCode", value); }
            public int BinCodeInternalNumber { get => I("BinCodeInternalNumber"); set => Set("BinCodeInternalNumber", value); }
            public string ToBinCode { get => S("ToBinCode"); set => Set("ToBinCode", value); }
            public int ToBinCodeInternalNumber { get => I("ToBinCodeInternalNumber"); set => Set("ToBinCodeInternalNumber", value); }
            public int EmployeeID { get => I("EmployeeID"); set => Set("EmployeeID", value); }
            public decimal ItemsPerUnit { get => D("ItemsPerUnit"); set => Set("ItemsPerUnit", value); }
            /// <summary>
            /// This is the value that MobileTransactionLineRow.Quantity adds up over a line's
            /// loaded entries.
            /// </summary>
            public decimal Quantity { get => D("Quantity"); set => Set("Quantity", value); }
            /// <summary>
            /// The flag is only stored here; the line's Quantity sum does not look at it.
            /// </summary>
            public bool IsRejected { get => B("IsRejected"); set => Set("IsRejected", value); }
            public int UoMAbsEntry { get => I("UoMAbsEntry"); set => Set("UoMAbsEntry", value); }
            public string UoMCode { get => S("UoMCode"); set => Set("UoMCode", value); }
            public DateTime BatchExpiryDate { get => T("BatchExpiryDate"); set => Set("BatchExpiryDate", value); }
            public DateTime BatchManufacturingDate { get => T("BatchManufacturingDate"); set => Set("BatchManufacturingDate", value); }
            public DateTime BatchAdmissionDate { get => T("BatchAdmissionDate"); set => Set("BatchAdmissionDate", value); }
            public string BatchNotes { get => S("BatchNotes"); set => Set("BatchNotes", value); }
            public string BatchAttribute1 { get => S("BatchAttribute1"); set => Set("BatchAttribute1", value); }
            public string BatchAttribute2 { get => S("BatchAttribute2"); set => Set("BatchAttribute2", value); }
            public DateTime SerialExpiryDate { get => T("SerialExpiryDate"); set => Set("SerialExpiryDate", value); }
            public DateTime SerialManufacturingDate { get => T("SerialManufacturingDate"); set => Set("SerialManufacturingDate", value); }
            public string SerialNotes { get => S("SerialNotes"); set => Set("SerialNotes", value); }
            public string SerialAttribute1 { get => S("SerialAttribute1"); set => Set("SerialAttribute1", value); }
            public string SerialAttribute2 { get => S("SerialAttribute2"); set => Set("SerialAttribute2", value); }
            public string Location { get => S("Location"); set => Set("Location", value); }
            public bool BatchWriteAdmissionDate { get => B("BatchWriteAdmissionDate"); set => Set("BatchWriteAdmissionDate", value); }
            public bool BatchWriteExpiryDate { get => B("BatchWriteExpiryDate"); set => Set("BatchWriteExpiryDate", value); }
            public bool BatchWriteManufacturingDate { get => B("BatchWriteManufacturingDate"); set => Set("BatchWriteManufacturingDate", value); }
            public bool BatchWriteNotes { get => B("BatchWriteNotes"); set => Set("BatchWriteNotes", value); }
            /// <summary>
            /// Stored as an int and read back through an unchecked cast to VVTransactionStatusEnum.
            /// </summary>
            public VVTransactionStatusEnum TransactionStatus { get => (VVTransactionStatusEnum)I("TransactionStatus"); set => Set("TransactionStatus", (int)value); }
            public string ItemNameTrans { get => S("ItemNameTrans"); set => Set("ItemNameTrans", value); }
            public bool ManageBatchNumbersTrans { get => B("ManageBatchNumbersTrans"); set => Set("ManageBatchNumbersTrans", value); }
            public bool ManageSerialNumbersTrans { get => B("ManageSerialNumbersTrans"); set => Set("ManageSerialNumbersTrans", value); }
            public string WHCodeTrans { get => S("WHCodeTrans"); set => Set("WHCodeTrans", value); }
            public string ToWHCodeTrans { get => S("ToWHCodeTrans"); set => Set("ToWHCodeTrans", value); }
        }

        /// <summary>
        /// Table of picking records; it is not linked by any code column to the transaction head,
        /// line or entry tables.
        /// </summary>
        public class MobilePickingDataDataTable : BxDataTable<MobilePickingDataRow>
        {
            /// <summary>
            /// PickedQuantity is declared f, a double, unlike the decimal d quantities of the
            /// transaction tables.
            /// </summary>
            public MobilePickingDataDataTable() : base("MobilePickingData",
                "Code:s50! Name:s50 PickListAbsEntry:i PickListLineNumber:i SalesOrderDocEntry:i SalesOrderLineNumber:i ItemCode:s ItemName:s " +
                "BinInternalNumber:i RecBinInternalNumber:i BatchNumber:s RecBatchNumber:s SerialNumber:s RecSerialNumber:s " +
                "PickedQuantity:f SystemSerialNumber:i IsFailed:b IsSynchronized:b ErrorMessage:s " +
                "ManageBatchNumbersTrans:b* ManageSerialNumbersTrans:b*")
            {
            }

            /// <summary>
            /// Code is the only column this table exposes as a DataColumn; the Columns indexer
            /// returns null if that name ever stops matching the schema.
            /// </summary>
            public DataColumn CodeColumn => Columns["Code"];
        }

        public class MobilePickingDataRow : BxDataRow
        {
            public MobilePickingDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public int PickListAbsEntry { get => I("PickListAbsEntry"); set => Set("PickListAbsEntry", value); }
            public int PickListLineNumber { get => I("PickListLineNumber"); set => Set("PickListLineNumber", value); }
            public int SalesOrderDocEntry { get => I("SalesOrderDocEntry"); set => Set("SalesOrderDocEntry", value); }
            public int SalesOrderLineNumber { get => I("SalesOrderLineNumber"); set => Set("SalesOrderLineNumber", value); }
            public string ItemCode { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string ItemName { get => S("ItemName"); set => Set("ItemName", value); }
            public int BinInternalNumber { get => I("BinInternalNumber"); set => Set("BinInternalNumber", value); }
            public int RecBinInternalNumber { get => I("RecBinInternalNumber"); set => Set("RecBinInternalNumber", value); }
            public string BatchNumber { get => S("BatchNumber"); set => Set("BatchNumber", value); }
            public string RecBatchNumber { get => S("RecBatchNumber"); set => Set("RecBatchNumber", value); }
            public string SerialNumber { get => S("SerialNumber"); set => Set("SerialNumber", value); }
            public string RecSerialNumber { get => S("RecSerialNumber"); set => Set("RecSerialNumber", value); }
            /// <summary>
            /// Read through F as a double, so converting it to one of the decimal quantities above
            /// needs an explicit cast.
            /// </summary>
            public double PickedQuantity { get => F("PickedQuantity"); set => Set("PickedQuantity", value); }
            public int SystemSerialNumber { get => I("SystemSerialNumber"); set => Set("SystemSerialNumber", value); }
            public bool IsFailed { get => B("IsFailed"); set => Set("IsFailed", value); }
            public bool IsSynchronized { get => B("IsSynchronized"); set => Set("IsSynchronized", value); }
            public string ErrorMessage { get => S("ErrorMessage"); set => Set("ErrorMessage", value); }
            public bool ManageBatchNumbersTrans { get => B("ManageBatchNumbersTrans"); set => Set("ManageBatchNumbersTrans", value); }
            public bool ManageSerialNumbersTrans { get => B("ManageSerialNumbersTrans"); set => Set("ManageSerialNumbersTrans", value); }
        }
    }
}
