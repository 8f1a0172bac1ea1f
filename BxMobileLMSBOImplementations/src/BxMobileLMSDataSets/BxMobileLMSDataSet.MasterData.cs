using System.Data;

namespace BxMobileLMSDataSets
{
    public partial class BxMobileLMSDataSet
    {
        public class ItemsDataTable : BxDataTable<ItemsRow>
        {
            public ItemsDataTable() : base("OITM", "ItemCode:s50! ItemName:s ManBtchNum:b ManSerNum:b MngMethod:s IssuePriBy:i InvntItem:b")
            {
            }

            /// <summary>
            /// These handles use the DataColumnCollection string indexer, which returns null rather
            /// than throwing when no column has that name, so a misspelt name surfaces only where
            /// the handle is used.
            /// </summary>
            public DataColumn ItemCodeSBOColumn => Columns["ItemCode"];
            public DataColumn ManageBatchNumbersSBOColumn => Columns["ManBtchNum"];
            public DataColumn ManageSerialNumbersSBOColumn => Columns["ManSerNum"];
            public DataColumn SRIAndBatchManageMethodSBOColumn => Columns["MngMethod"];

            /// <summary>
            /// The key column name is passed as a literal, so it must match the ItemCode entry of
            /// the spec exactly.
            /// </summary>
            public ItemsRow FindByItemCode(string itemCode)
            {
                return FindBy("ItemCode", itemCode);
            }
        }

        public class ItemsRow : BxDataRow
        {
            /// <summary>
            /// Rows are made by the table, not with new: DataRowBuilder has no public constructor
            /// and is supplied by DataTable when it builds a row. The same holds for every row
            /// class below.
            /// </summary>
            public ItemsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string ItemNameSBO { get => S("ItemName"); set => Set("ItemName", value); }
            public bool ManageBatchNumbersSBO { get => B("ManBtchNum"); set => Set("ManBtchNum", value); }
            public bool ManageSerialNumbersSBO { get => B("ManSerNum"); set => Set("ManSerNum", value); }
            /// <summary>
            /// The stored int is cast straight to the enum, so 0 gives SerialAndBatchNumbers and 1
            /// gives BaseItemQty. Any other number, say 2, becomes an unnamed enum value without
            /// error. The setter writes the enum's int back.
            /// </summary>
            public VVItemPrimaryIssueTypeEnum IssuePrimarilyBySBO { get => (VVItemPrimaryIssueTypeEnum)I("IssuePriBy"); set => Set("IssuePriBy", (int)value); }
            public bool InventoryItemSBO { get => B("InvntItem"); set => Set("InvntItem", value); }
        }

        /// <summary>Stock of items per warehouse (OITW).</summary>
        public class WarehouseItemsDataTable : BxDataTable<WarehouseItemsRow>
        {
            public WarehouseItemsDataTable() : base("OITW", "ItemCode:s50! WhsCode:s! OnHand:d")
            {
            }
        }

        public class WarehouseItemsRow : BxDataRow
        {
            public WarehouseItemsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public string WarehouseCodeSBO { get => S("WhsCode"); set => Set("WhsCode", value); }
            public decimal OnHandSBO { get => D("OnHand"); set => Set("OnHand", value); }
        }

        public class BusinessPartnersDataTable : BxDataTable<BusinessPartnersRow>
        {
            public BusinessPartnersDataTable() : base("OCRD", "CardCode:s50! CardName:s CardType:s")
            {
            }

            /// <summary>
            /// Only CardCode and CardName have row properties, so CardType is read and filtered
            /// only through this handle.
            /// </summary>
            public DataColumn CardCodeColumn => Columns["CardCode"];
            public DataColumn CardNameColumn => Columns["CardName"];
            public DataColumn CardTypeColumn => Columns["CardType"];
        }

        public class BusinessPartnersRow : BxDataRow
        {
            public BusinessPartnersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CardCodeSBO { get => S("CardCode"); set => Set("CardCode", value); }
            public string CardNameSBO { get => S("CardName"); set => Set("CardName", value); }
        }

        public class SerialNumbersMasterDataDataTable : BxDataTable<SerialNumbersMasterDataRow>
        {
            public SerialNumbersMasterDataDataTable() : base("OSRN", "AbsEntry:i! ItemCode:s SysNumber:i DistNumber:s MnfSerial:s")
            {
            }

            /// <summary>
            /// SysNumber has a column handle but no row property, so code reading it on a row goes
            /// through SystemSerialNumberSBOColumn.
            /// </summary>
            public DataColumn AbsEntrySBOColumn => Columns["AbsEntry"];
            public DataColumn DistNumberColumn => Columns["DistNumber"];
            public DataColumn ItemCodeSBOColumn => Columns["ItemCode"];
            public DataColumn SerialNumberSBOColumn => Columns["MnfSerial"];
            public DataColumn SystemSerialNumberSBOColumn => Columns["SysNumber"];

            /// <summary>
            /// The lookup is by the int AbsEntry, so the value passed must be that number, not the
            /// DistNumber or MnfSerial text.
            /// </summary>
            public SerialNumbersMasterDataRow FindByAbsEntry(int absEntry)
            {
                return FindBy("AbsEntry", absEntry);
            }
        }

        public class SerialNumbersMasterDataRow : BxDataRow
        {
            public SerialNumbersMasterDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int AbsEntrySBO { get => I("AbsEntry"); set => Set("AbsEntry", value); }
            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            /// <summary>
            /// DistNumber and SerialNumberSBO read different columns, DistNumber and MnfSerial, so
            /// the two values can differ on the same row.
            /// </summary>
            public string DistNumber { get => S("DistNumber"); set => Set("DistNumber", value); }
            public string SerialNumberSBO { get => S("MnfSerial"); set => Set("MnfSerial", value); }
        }

        /// <summary>Serial stock per bin (OSBQ); SnBMDAbs is the serial's AbsEntry.</summary>
        public class SerialBinAccumulatorDataTable : BxDataTable<SerialBinAccumulatorRow>
        {
            public SerialBinAccumulatorDataTable() : base("OSBQ", "AbsEntry:i! ItemCode:s SnBMDAbs:i BinAbs:i WhsCode:s OnHandQty:d")
            {
            }

            public DataColumn ItemCodeColumn => Columns["ItemCode"];
            /// <summary>
            /// SnBMDAbsColumn and SerialInternalNumberSBOColumn return the same DataColumn, so
            /// filters built with either one see the same values.
            /// </summary>
            public DataColumn SnBMDAbsColumn => Columns["SnBMDAbs"];
            public DataColumn SerialInternalNumberSBOColumn => Columns["SnBMDAbs"];
            public DataColumn BinInternalNumberSBOColumn => Columns["BinAbs"];
            public DataColumn WarehouseCodeSBOColumn => Columns["WhsCode"];
            public DataColumn OnHandQuantitySBOColumn => Columns["OnHandQty"];
        }

        public class SerialBinAccumulatorRow : BxDataRow
        {
            public SerialBinAccumulatorRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Neither AbsEntry nor OnHandQty has a row property; OnHandQty is read through
            /// OnHandQuantitySBOColumn.
            /// </summary>
            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public int SerialInternalNumberSBO { get => I("SnBMDAbs"); set => Set("SnBMDAbs", value); }
            public int BinInternalNumberSBO { get => I("BinAbs"); set => Set("BinAbs", value); }
            public string WarehouseCodeSBO { get => S("WhsCode"); set => Set("WhsCode", value); }
        }

        /// <summary>Serial and batch rows of inventory transactions (ITL1).</summary>
        public class SerialBatchDetailsInTransactionDataTable : BxDataTable<SerialBatchDetailsInTransactionRow>
        {
            public SerialBatchDetailsInTransactionDataTable() : base("ITL1", "LogEntry:i! ItemCode:s MdAbsEntry:i! AllocQty:d")
            {
            }

            /// <summary>
            /// ItemCode and AllocQty are reachable only through these handles, because the row
            /// exposes just the two int numbers.
            /// </summary>
            public DataColumn ItemCodeSBOColumn => Columns["ItemCode"];
            public DataColumn LogEntrySBOColumn => Columns["LogEntry"];
            public DataColumn MdAbsEntrySBOColumn => Columns["MdAbsEntry"];
            public DataColumn AllocQtySBOColumn => Columns["AllocQty"];
        }

        public class SerialBatchDetailsInTransactionRow : BxDataRow
        {
            public SerialBatchDetailsInTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int LogEntrySBO { get => I("LogEntry"); set => Set("LogEntry", value); }
            public int MdAbsEntrySBO { get => I("MdAbsEntry"); set => Set("MdAbsEntry", value); }
        }

        /// <summary>Inventory transactions (OITL): which document a log entry belongs to.</summary>
        public class InventoryTransactionsLogDataTable : BxDataTable<InventoryTransactionsLogRow>
        {
            public InventoryTransactionsLogDataTable() : base("OITL", "LogEntry:i! ApplyType:i ApplyEntry:i")
            {
            }

            public DataColumn LogEntrySBOColumn => Columns["LogEntry"];
            public DataColumn ApplyTypeSBOColumn => Columns["ApplyType"];
            public DataColumn ApplyEntrySBOColumn => Columns["ApplyEntry"];
        }

        public class InventoryTransactionsLogRow : BxDataRow
        {
            /// <summary>
            /// The row has no properties of its own, so LogEntry, ApplyType and ApplyEntry are read
            /// through the table's column handles.
            /// </summary>
            public InventoryTransactionsLogRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>Serial quantities per warehouse (OSRQ).</summary>
        public class SerialNumberQuantitiesDataTable : BxDataTable<SerialNumberQuantitiesRow>
        {
            /// <summary>
            /// WhsCode, Quantity and CommitQty appear only in the spec, with neither row properties
            /// nor column handles, so they are read by column name.
            /// </summary>
            public SerialNumberQuantitiesDataTable() : base("OSRQ", "MdAbsEntry:i! ItemCode:s SysNumber:i WhsCode:s! Quantity:d CommitQty:d SerialNumberTrans:s*")
            {
            }
        }

        public class SerialNumberQuantitiesRow : BxDataRow
        {
            public SerialNumberQuantitiesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The property is spelt MDAbsEntrySBO but reads the column MdAbsEntry: the string
            /// literal, not the property name, must match the spec.
            /// </summary>
            public int MDAbsEntrySBO { get => I("MdAbsEntry"); set => Set("MdAbsEntry", value); }
            public string ItemCodeSBO { get => S("ItemCode"); set => Set("ItemCode", value); }
            public int SysNumberSBO { get => I("SysNumber"); set => Set("SysNumber", value); }
            public string SerialNumberTrans { get => S("SerialNumberTrans"); set => Set("SerialNumberTrans", value); }
        }

        public class UoMGroupDetailDataTable : BxDataTable<UoMGroupDetailRow>
        {
            public UoMGroupDetailDataTable() : base("UGP1", "UgpEntry:i! UomEntry:i! BaseQty:d AltQty:d")
            {
            }

            public DataColumn UoMGroupAbsEntrySBOColumn => Columns["UgpEntry"];
            public DataColumn UoMAbsEntrySBOColumn => Columns["UomEntry"];
        }

        public class UoMGroupDetailRow : BxDataRow
        {
            public UoMGroupDetailRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Both quantities are read as decimals through D and nothing here combines them, so
            /// any conversion between units is left to callers.
            /// </summary>
            public decimal BaseQuantitySBO { get => D("BaseQty"); set => Set("BaseQty", value); }
            public decimal AlternativeQuantitySBO { get => D("AltQty"); set => Set("AltQty", value); }
        }

        /// <summary>The SBO administration (OADM): quantity decimals and whether back orders are allowed.</summary>
        public class SBOAdministrationDataTable : BxDataTable<SBOAdministrationRow>
        {
            public SBOAdministrationDataTable() : base("OADM", "Code:i! QtyDec:i BackOrdr:b")
            {
            }
        }

        public class SBOAdministrationRow : BxDataRow
        {
            public SBOAdministrationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int QuantitiesAccuracySBO { get => I("QtyDec"); set => Set("QtyDec", value); }
            public bool BackOrderSBO { get => B("BackOrdr"); set => Set("BackOrdr", value); }
        }

        public class BusinessPlacesDataTable : BxDataTable<BusinessPlacesRow>
        {
            public BusinessPlacesDataTable() : base("OBPL", "BPLId:i! BPLName:s Disabled:b")
            {
            }
        }

        public class BusinessPlacesRow : BxDataRow
        {
            public BusinessPlacesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Disabled is declared in the spec but has no row property, so it is read by column
            /// name.
            /// </summary>
            public int BPLIdSBO { get => I("BPLId"); set => Set("BPLId", value); }
            public string BPLNameSBO { get => S("BPLName"); set => Set("BPLName", value); }
        }

        public class PrintersDataTable : BxDataTable<PrintersRow>
        {
            /// <summary>
            /// The printing tables take names of their own rather than SAP table codes, and their
            /// Code and Name columns are declared s50, unlike the bare s of ItemName or CardName.
            /// </summary>
            public PrintersDataTable() : base("Printers", "Code:s50! Name:s50 Active:b")
            {
            }
        }

        public class PrintersRow : BxDataRow
        {
            public PrintersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public string Name { get => S("Name"); set => Set("Name", value); }
            public bool Active { get => B("Active"); set => Set("Active", value); }
        }

        public class EmployeePrintersDataTable : BxDataTable<EmployeePrintersRow>
        {
            /// <summary>
            /// EmployeeID is an int, while PrinterCode is text declared s50, the same as the Code
            /// column of Printers.
            /// </summary>
            public EmployeePrintersDataTable() : base("EmployeePrinters", "Code:s50! Name:s50 EmployeeID:i PrinterCode:s50")
            {
            }
        }

        public class EmployeePrintersRow : BxDataRow
        {
            public EmployeePrintersRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Name is declared in the spec but has no property here, so it is read by column name.
            /// </summary>
            public string Code { get => S("Code"); set => Set("Code", value); }
            public int EmployeeID { get => I("EmployeeID"); set => Set("EmployeeID", value); }
            public string PrinterCode { get => S("PrinterCode"); set => Set("PrinterCode", value); }
        }

        public class PrintingLayoutSetDataTable : BxDataTable<PrintingLayoutSetRow>
        {
            public PrintingLayoutSetDataTable() : base("PrintingLayoutSet", "Code:s50! Name:s50")
            {
            }
        }

        public class PrintingLayoutSetRow : BxDataRow
        {
            public PrintingLayoutSetRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Code { get => S("Code"); set => Set("Code", value); }
            public string Name { get => S("Name"); set => Set("Name", value); }
        }

        public class PrinterLayoutsDataTable : BxDataTable<PrinterLayoutsRow>
        {
            public PrinterLayoutsDataTable() : base("PrinterLayouts", "Code:s50! Name:s50 PrinterCode:s50 LayoutSetCode:s50")
            {
            }
        }

        public class PrinterLayoutsRow : BxDataRow
        {
            public PrinterLayoutsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// As in the employee printer rows, Name has no property and is read by column name;
            /// LayoutSetCode is text declared s50, the same as the Code column of
            /// PrintingLayoutSet.
            /// </summary>
            public string Code { get => S("Code"); set => Set("Code", value); }
            public string PrinterCode { get => S("PrinterCode"); set => Set("PrinterCode", value); }
            public string LayoutSetCode { get => S("LayoutSetCode"); set => Set("LayoutSetCode", value); }
        }
    }
}
