/*
 * Declares the typed tables and rows for the SAP documents that the handheld service reads, built
 * on BxDataTable and BxDataRow. The header and line tables start from the shared DocumentColumns
 * and DocumentLineColumns specs. Each concrete table adds its database table name and any extra
 * columns. Row classes map properties onto the column names through the I, S, D and B readers and
 * Set. Production orders, pick lists and inventory counting declare complete specs of their own.
 * Several row types also carry lists and counters that are plain properties, not columns.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace BxMobileLMSDataSets
{
    public partial class BxMobileLMSDataSet
    {
        /// <summary>The columns that every SAP document header table shares.</summary>
        private const string DocumentColumns = "DocEntry:i! DocNum:i DocStatus:s CardCode:s CardName:s DocDate:t ShipToCode:s BPLId:i";

        /// <summary>The columns that every SAP document line table shares.</summary>
        private const string DocumentLineColumns =
            "DocEntry:i! LineNum:i! ItemCode:s Dscription:s Quantity:d OpenQty:d WhsCode:s LineStatus:s UomEntry:i UomCode:s " +
            "NumPerMsr:d ShipToCode:s ShipToDesc:s Address:s";

        /// <summary>
        /// Base of the header tables. TRow is constrained only to DataRow, but every header table
        /// in this file pairs it with a DocumentRow type.
        /// </summary>
        public abstract class DocumentsDataTable<TRow> : BxDataTable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Prepends the shared header columns to the extras, joined by a space. For example,
            /// the spec "Filler:s ToWhsCode:s" yields 8 + 2 = 10 columns, with DocEntry as the only
            /// key.
            /// </summary>
            protected DocumentsDataTable(string dbTableName, string extraColumns = null)
                : base(dbTableName, extraColumns == null ? DocumentColumns : DocumentColumns + " " + extraColumns)
            {
            }

            /// <summary>
            /// These accessors look a column up by its database name. The indexer returns null for
            /// a name that the table does not have.
            /// </summary>
            public DataColumn DocEntrySBOColumn => Columns["DocEntry"];
            public DataColumn DocNumSBOColumn => Columns["DocNum"];

            public TRow FindByDocEntry(int docEntry)
            {
                // Scans the rows in order through FindBy and compares with object.Equals on the
                // boxed int. A row whose DocEntry is DB NULL never matches, and when entries
                // repeat, the first row wins.
                return FindBy("DocEntry", docEntry);
            }
        }

        /// <summary>
        /// Maps the shared header columns except DocDate, which has no property here and can be
        /// reached only by column name.
        /// </summary>
        public abstract class DocumentRow : BxDataRow
        {
            protected DocumentRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// A DB NULL entry reads as BxCoreUtility.NULL_Int, and setting NULL_Int writes DB NULL
            /// back, so the value round-trips through the row.
            /// </summary>
            public int DocEntrySBO { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocNumSBO { get => I("DocNum"); set => Set("DocNum", value); }
            /// <summary>
            /// The status passes through VVDocumentStatus in both directions. The column holds the
            /// string form, not the enum number.
            /// </summary>
            public VVDocumentStatusEnum DocStatusSBO { get => VVDocumentStatus.ToEnum(S("DocStatus")); set => Set("DocStatus", VVDocumentStatus.ToString(value)); }
            public string CardCodeSBO { get => S("CardCode"); set => Set("CardCode", value); }
            public string CardNameSBO { get => S("CardName"); set => Set("CardName", value); }
            public string ShipToCodeSBO { get => S("ShipToCode"); set => Set("ShipToCode", value); }
            public int BPLIdSBO { get => I("BPLId"); set => Set("BPLId", value); }
        }

        public abstract class DocumentLinesDataTable<TRow> : BxDataTable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// The shared spec has 14 columns, and both DocEntry and LineNum are marked as keys.
            /// Together they form the composite key of every line table built here.
            /// </summary>
            protected DocumentLinesDataTable(string dbTableName, string extraColumns = null)
                : base(dbTableName, extraColumns == null ? DocumentLineColumns : DocumentLineColumns + " " + extraColumns)
            {
            }

            public DataColumn DocEntryColumn => Columns["DocEntry"];
            public DataColumn LineNumColumn => Columns["LineNum"];
        }

        /// <summary>
        /// Dscription, Quantity, OpenQty, LineStatus and UomCode have no property here, so callers
        /// read them by column name.
        /// </summary>
        public abstract class DocumentLineRow : BxDataRow
        {
            protected DocumentLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int DocEntrySBO { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int LineNumSBO { get => I("LineNum"); set => Set("LineNum", value); }
            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string WarehouseCodeSBO { get => S("WhsCode"); set => Set("WhsCode", value); }
            public int UoMEntrySBO { get => I("UomEntry"); set => Set("UomEntry", value); }
            /// <summary>
            /// NumPerMsr is a decimal column, and a NULL reads as 0, not 1. Any ratio computed from
            /// it needs a check for zero.
            /// </summary>
            public decimal ItemsPerUnitSBO { get => D("NumPerMsr"); set => Set("NumPerMsr", value); }
            public string ShipToCodeSBO { get => S("ShipToCode"); set => Set("ShipToCode", value); }
            public string ShipToDescriptionSBO { get => S("ShipToDesc"); set => Set("ShipToDesc", value); }
            public string AddressSBO { get => S("Address"); set => Set("Address", value); }
        }

        /// <summary>A line of a transfer document (request or draft), which has a from warehouse of its own.</summary>
        public abstract class TransferLineRow : DocumentLineRow
        {
            protected TransferLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// FromWhsCod is not among the shared line columns, and the row indexer throws for an
            /// unknown column name. The two subclasses of this row type here both add FromWhsCod in
            /// their extras.
            /// </summary>
            public string FromWarehouseCodeSBO { get => S("FromWhsCod"); set => Set("FromWhsCod", value); }
        }

        /// <summary>A document header table that the code only reads as a DataTable (numbers by entry).</summary>
        public class DocumentHeadersDataTable : DocumentsDataTable<DocumentHeadersRow>
        {
            /// <summary>
            /// Unlike the other tables, this one takes its table name and extra columns from the
            /// caller, so a single class serves any header table.
            /// </summary>
            public DocumentHeadersDataTable(string dbTableName, string extraColumns = null) : base(dbTableName, extraColumns)
            {
            }
        }

        public class DocumentHeadersRow : DocumentRow
        {
            public DocumentHeadersRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class PurchaseOrdersDataTable : DocumentsDataTable<PurchaseOrdersRow>
        {
            public PurchaseOrdersDataTable() : base("OPOR")
            {
            }
        }

        public class PurchaseOrdersRow : DocumentRow
        {
            public PurchaseOrdersRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class PurchaseOrders_LinesDataTable : DocumentLinesDataTable<PurchaseOrders_LinesRow>
        {
            public PurchaseOrders_LinesDataTable() : base("POR1")
            {
            }
        }

        public class PurchaseOrders_LinesRow : DocumentLineRow
        {
            public PurchaseOrders_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class SalesOrdersDataTable : DocumentsDataTable<SalesOrdersRow>
        {
            public SalesOrdersDataTable() : base("ORDR")
            {
            }
        }

        public class SalesOrdersRow : DocumentRow
        {
            public SalesOrdersRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class SalesOrders_LinesDataTable : DocumentLinesDataTable<SalesOrders_LinesRow>
        {
            public SalesOrders_LinesDataTable() : base("RDR1")
            {
            }
        }

        public class SalesOrders_LinesRow : DocumentLineRow
        {
            public SalesOrders_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class ARInvoiceDataTable : DocumentsDataTable<ARInvoiceRow>
        {
            public ARInvoiceDataTable() : base("OINV")
            {
            }
        }

        public class ARInvoiceRow : DocumentRow
        {
            public ARInvoiceRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class ARInvoice_LinesDataTable : DocumentLinesDataTable<ARInvoice_LinesRow>
        {
            public ARInvoice_LinesDataTable() : base("INV1")
            {
            }
        }

        public class ARInvoice_LinesRow : DocumentLineRow
        {
            public ARInvoice_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class InventoryTransferRequestDataTable : DocumentsDataTable<InventoryTransferRequestRow>
        {
            /// <summary>
            /// Filler and ToWhsCode have no row properties, because InventoryTransferRequestRow
            /// adds none; they are read by column name.
            /// </summary>
            public InventoryTransferRequestDataTable() : base("OWTQ", "Filler:s ToWhsCode:s")
            {
            }
        }

        public class InventoryTransferRequestRow : DocumentRow
        {
            public InventoryTransferRequestRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class InventoryTransferRequest_LinesDataTable : DocumentLinesDataTable<InventoryTransferRequest_LinesRow>
        {
            /// <summary>
            /// Adds the FromWhsCod column that TransferLineRow reads.
            /// </summary>
            public InventoryTransferRequest_LinesDataTable() : base("WTQ1", "FromWhsCod:s")
            {
            }
        }

        public class InventoryTransferRequest_LinesRow : TransferLineRow
        {
            public InventoryTransferRequest_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>Drafts (ODRF): ObjType is the type of the document drafted, TransferType the kind of transfer.</summary>
        public class DocumentDraftDataTable : DocumentsDataTable<DocumentDraftRow>
        {
            /// <summary>
            /// ObjType is an int column and TransferType a string column. DocumentDraftRow exposes
            /// neither, so readers use the column names.
            /// </summary>
            public DocumentDraftDataTable() : base("ODRF", "Filler:s ToWhsCode:s ObjType:i TransferType:s")
            {
            }
        }

        public class DocumentDraftRow : DocumentRow
        {
            public DocumentDraftRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>Draft lines (DRF1): BaseType is the type of the line's base document.</summary>
        public class DocumentDraft_LinesDataTable : DocumentLinesDataTable<DocumentDraft_LinesRow>
        {
            /// <summary>
            /// BaseType is appended after FromWhsCod, and no property of the draft line row exposes
            /// it.
            /// </summary>
            public DocumentDraft_LinesDataTable() : base("DRF1", "FromWhsCod:s BaseType:i")
            {
            }
        }

        public class DocumentDraft_LinesRow : TransferLineRow
        {
            public DocumentDraft_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>A/P invoice lines (PCH1); the reserve invoices among them are those whose head has isIns Y.</summary>
        public class PurchaseInvoice_LinesDataTable : DocumentLinesDataTable<PurchaseInvoice_LinesRow>
        {
            /// <summary>
            /// The spec has no isIns column, so the reserve invoice test cannot be made from these
            /// lines alone.
            /// </summary>
            public PurchaseInvoice_LinesDataTable() : base("PCH1")
            {
            }
        }

        public class PurchaseInvoice_LinesRow : DocumentLineRow
        {
            public PurchaseInvoice_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// Stands apart from the document base types. Its key is DocEntry alone, and ItemNameTrans
        /// carries the Transient extended property.
        /// </summary>
        public class ProductionOrdersDataTable : BxDataTable<ProductionOrdersRow>
        {
            public ProductionOrdersDataTable() : base("OWOR",
                "DocEntry:i! DocNum:i Status:s DueDate:t ItemCode:s Warehouse:s PlannedQty:d CmpltQty:d ItemNameTrans:s*")
            {
            }

            /// <summary>
            /// The accessor names differ from the database names; for example,
            /// AbsoluteEntrySBOColumn is the DocEntry column.
            /// </summary>
            public DataColumn AbsoluteEntrySBOColumn => Columns["DocEntry"];
            public DataColumn DocumentNumberSBOColumn => Columns["DocNum"];
            public DataColumn ProductionOrderStatusSBOColumn => Columns["Status"];
            public DataColumn DueDateSBOColumn => Columns["DueDate"];
            public DataColumn ItemNoSBOColumn => Columns["ItemCode"];
            public DataColumn WarehouseSBOColumn => Columns["Warehouse"];
        }

        public class ProductionOrdersRow : BxDataRow
        {
            public ProductionOrdersRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Status, DueDate and CmpltQty have columns but no properties.
            /// </summary>
            public int AbsoluteEntrySBO { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocumentNumberSBO { get => I("DocNum"); set => Set("DocNum", value); }
            public string ItemNoSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string WarehouseSBO { get => S("Warehouse"); set => Set("Warehouse", value); }
            public decimal PlannedQuantitySBO { get => D("PlannedQty"); set => Set("PlannedQty", value); }
            public string ItemNameTrans { get => S("ItemNameTrans"); set => Set("ItemNameTrans", value); }

            /// <summary>
            /// Lines and the Prepared counters are plain properties, not columns. They start as
            /// null and 0 on every row. Copy and Merge build new row instances, so these values do
            /// not travel with them.
            /// </summary>
            public List<ProductionOrders_LinesRow> Lines { get; set; }
            public int PreparedForIssueManualLineCount { get; set; }
            public int PreparedForReturnManualLineCount { get; set; }
            public int PreparedForReceiptByProductManualLineCount { get; set; }
            public decimal PreparedQuantityForReceipt { get; set; }
            public int PreparedForIssueManualLineCountForUser { get; set; }
            public int PreparedForReturnManualLineCountForUser { get; set; }
            public int PreparedForReceiptByProductManualLineCountForUser { get; set; }
            public decimal PreparedQuantityForReceiptForUser { get; set; }
        }

        public class ProductionOrders_LinesDataTable : BxDataTable<ProductionOrders_LinesRow>
        {
            /// <summary>
            /// The warehouse column is spelled wareHouse, and WarehouseSBO and WarehouseSBOColumn
            /// use the same spelling.
            /// </summary>
            public ProductionOrders_LinesDataTable() : base("WOR1",
                "DocEntry:i! LineNum:i! ItemCode:s wareHouse:s IssueType:s ItemType:i PlannedQty:d IssuedQty:d")
            {
            }

            public DataColumn DocumentAbsoluteEntrySBOColumn => Columns["DocEntry"];
            public DataColumn IssuedQuantitySBOColumn => Columns["IssuedQty"];
            public DataColumn WarehouseSBOColumn => Columns["wareHouse"];
        }

        public class ProductionOrders_LinesRow : BxDataRow
        {
            public ProductionOrders_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int DocumentAbsoluteEntrySBO { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int LineNumberSBO { get => I("LineNum"); set => Set("LineNum", value); }
            public string ItemNoSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string WarehouseSBO { get => S("wareHouse"); set => Set("wareHouse", value); }
            public decimal PlannedQuantitySBO { get => D("PlannedQty"); set => Set("PlannedQty", value); }
            public decimal IssuedQuantitySBO { get => D("IssuedQty"); set => Set("IssuedQty", value); }
        }

        public class PickListsDataTable : BxDataTable<PickListsRow>
        {
            /// <summary>
            /// AbsEntry is the only key. Name, PickDate and Status have no row properties.
            /// </summary>
            public PickListsDataTable() : base("OPKL", "AbsEntry:i! Name:s PickDate:t Status:s")
            {
            }

            public DataColumn AbsoluteEntrySBOColumn => Columns["AbsEntry"];
        }

        public class PickListsRow : BxDataRow
        {
            public PickListsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int AbsoluteEntrySBO { get => I("AbsEntry"); set => Set("AbsEntry", value); }

            /// <summary>
            /// Lines is a plain property, so it stays null until the code that builds the row sets
            /// it.
            /// </summary>
            public List<PickLists_LinesRow> Lines { get; set; }
        }

        public class PickLists_LinesDataTable : BxDataTable<PickLists_LinesRow>
        {
            /// <summary>
            /// AbsEntry and PickEntry together form the key. Ten trailing columns are transient:
            /// card, item, warehouse and UoM data plus the batch and serial flags travel with a
            /// line, but the database does not hold them.
            /// </summary>
            public PickLists_LinesDataTable() : base("PKL1",
                "AbsEntry:i! PickEntry:i! OrderEntry:i OrderLine:i BaseObject:i PickStatus:s PickQtty:d RelQtty:d " +
                "DeliveryAddress:s MobileSerialBatch:s CardCodeTrans:s* CardNameTrans:s* ItemCodeTrans:s* ItemNameTrans:s* " +
                "WarehouseCodeTrans:s* UoMCodeTrans:s* UoMAbsEntry:i* ItemsPerUnit:d* ManageBatchNumbersTrans:b* ManageSerialNumbersTrans:b*")
            {
            }

            public DataColumn AbsoluteEntrySBOColumn => Columns["AbsEntry"];
        }

        public class PickLists_LinesRow : BxDataRow
        {
            public PickLists_LinesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int AbsoluteEntrySBO { get => I("AbsEntry"); set => Set("AbsEntry", value); }
            /// <summary>
            /// LineNumberSBO maps to PickEntry, and OrderRowIDSBO maps to OrderLine. The property
            /// names do not match the column names.
            /// </summary>
            public int LineNumberSBO { get => I("PickEntry"); set => Set("PickEntry", value); }
            public int OrderEntrySBO { get => I("OrderEntry"); set => Set("OrderEntry", value); }
            public int OrderRowIDSBO { get => I("OrderLine"); set => Set("OrderLine", value); }
            public int BaseObjectSBO { get => I("BaseObject"); set => Set("BaseObject", value); }
            /// <summary>
            /// The pick status round-trips through VVPickStatus and is stored as its string form.
            /// </summary>
            public VVPickStatusEnum PickStatusSBO { get => VVPickStatus.ToEnum(S("PickStatus")); set => Set("PickStatus", VVPickStatus.ToString(value)); }
            public decimal PickedQuantitySBO { get => D("PickQtty"); set => Set("PickQtty", value); }
            public string DeliveryAddress { get => S("DeliveryAddress"); set => Set("DeliveryAddress", value); }
            public string MobileSerialBatch { get => S("MobileSerialBatch"); set => Set("MobileSerialBatch", value); }
            public string CardCodeTrans { get => S("CardCodeTrans"); set => Set("CardCodeTrans", value); }
            public string CardNameTrans { get => S("CardNameTrans"); set => Set("CardNameTrans", value); }
            public string ItemCodeTrans { get => S("ItemCodeTrans"); set => Set("ItemCodeTrans", value); }
            public string ItemNameTrans { get => S("ItemNameTrans"); set => Set("ItemNameTrans", value); }
            public string WarehouseCodeTrans { get => S("WarehouseCodeTrans"); set => Set("WarehouseCodeTrans", value); }
            public string UoMCodeTrans { get => S("UoMCodeTrans"); set => Set("UoMCodeTrans", value); }
            public int UoMAbsEntry { get => I("UoMAbsEntry"); set => Set("UoMAbsEntry", value); }
            public decimal ItemsPerUnit { get => D("ItemsPerUnit"); set => Set("ItemsPerUnit", value); }
            /// <summary>
            /// Both flags are bool columns. A NULL reads as false, the same as an explicit false.
            /// </summary>
            public bool ManageBatchNumbersTrans { get => B("ManageBatchNumbersTrans"); set => Set("ManageBatchNumbersTrans", value); }
            public bool ManageSerialNumbersTrans { get => B("ManageSerialNumbersTrans"); set => Set("ManageSerialNumbersTrans", value); }

            /// <summary>
            /// SerBatBins is a plain list and is null until set.
            /// </summary>
            public List<PickLists_SerialBatchBinDetailsRow> SerBatBins { get; set; }
        }

        public class PickLists_SerialBatchBinDetailsDataTable : BxDataTable<PickLists_SerialBatchBinDetailsRow>
        {
            /// <summary>
            /// The key spans AbsEntry, PickEntry, SnBMDAbs and BinAbs, so one pick line can have
            /// many rows, one for each combination of SnBMDAbs and BinAbs.
            /// </summary>
            public PickLists_SerialBatchBinDetailsDataTable() : base("PKL2",
                "AbsEntry:i! PickEntry:i! SnBMDAbs:i! BinAbs:i! PickQtty:d " +
                "BatchNumberTrans:s* SerialNumberTrans:s* BinLocationCodeTrans:s* WarehouseCodeTrans:s*")
            {
            }
        }

        public class PickLists_SerialBatchBinDetailsRow : BxDataRow
        {
            public PickLists_SerialBatchBinDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// SnBMDAbs has no property. The batch or serial number text is carried in the
            /// transient BatchNumberTrans and SerialNumberTrans columns.
            /// </summary>
            public int AbsoluteEntrySBO { get => I("AbsEntry"); set => Set("AbsEntry", value); }
            public int LineNumberSBO { get => I("PickEntry"); set => Set("PickEntry", value); }
            public int BinInternalNumberSBO { get => I("BinAbs"); set => Set("BinAbs", value); }
            public decimal PickedQuantitySBO { get => D("PickQtty"); set => Set("PickQtty", value); }
            public string BatchNumberTrans { get => S("BatchNumberTrans"); set => Set("BatchNumberTrans", value); }
            public string SerialNumberTrans { get => S("SerialNumberTrans"); set => Set("SerialNumberTrans", value); }
            public string BinLocationCodeTrans { get => S("BinLocationCodeTrans"); set => Set("BinLocationCodeTrans", value); }
            public string WarehouseCodeTrans { get => S("WarehouseCodeTrans"); set => Set("WarehouseCodeTrans", value); }
        }

        public class InventoryCountingDataTable : BxDataTable<InventoryCountingRow>
        {
            /// <summary>
            /// This table is not built on DocumentsDataTable and declares its own header columns.
            /// The row exposes only DocEntry and DocNum, so CountDate, Status, BPLId, Taker1Id and
            /// CounterName are read by column name.
            /// </summary>
            public InventoryCountingDataTable() : base("OINC", "DocEntry:i! DocNum:i CountDate:t Status:s BPLId:i Taker1Id:i CounterName:s")
            {
            }
        }

        public class InventoryCountingRow : BxDataRow
        {
            public InventoryCountingRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int DocEntrySBO { get => I("DocEntry"); set => Set("DocEntry", value); }
            public int DocNumSBO { get => I("DocNum"); set => Set("DocNum", value); }
        }
    }
}
