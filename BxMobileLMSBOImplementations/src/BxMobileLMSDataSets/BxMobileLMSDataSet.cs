/*
 * A typed DataSet whose constructor builds one typed table per property, plus a shared static
 * instance Me. The property initializers run for every new instance, so each BxMobileLMSDataSet
 * owns its own table objects. The New...DataTable methods return further fresh tables that are
 * separate from the instance they are called on. Several properties reuse DocumentHeadersDataTable
 * and differ only in the string passed to its constructor.
 */
using System.Data;

namespace BxMobileLMSDataSets
{
    /// <summary>
    /// The typed DataSet of the company database: one typed table per database table. A table's
    /// TableName and its columns' ColumnName are the database names; the typed members keep the
    /// names the business objects use. <see cref="Me"/> holds the tables whose columns the business
    /// objects use to build their SQL.
    /// </summary>
    public partial class BxMobileLMSDataSet : DataSet
    {
        /// <summary>
        /// Static field initializers run before the class is first used, so Me is built once per
        /// process; the field cannot be reassigned, but its tables stay mutable, so rows added to
        /// them are seen by every user of Me.
        /// </summary>
        public static readonly BxMobileLMSDataSet Me = new BxMobileLMSDataSet();

        /// <summary>
        /// Getter-only properties with initializers are set once during construction and cannot be
        /// replaced afterwards.
        /// </summary>
        public MobileTransactionHeadDataTable MobileTransactionHead { get; } = new MobileTransactionHeadDataTable();
        public MobileTransactionLineDataTable MobileTransactionLine { get; } = new MobileTransactionLineDataTable();
        public MobileTransactionEntryDataTable MobileTransactionEntry { get; } = new MobileTransactionEntryDataTable();
        public MobilePickingDataDataTable MobilePickingData { get; } = new MobilePickingDataDataTable();
        public ItemsDataTable Items { get; } = new ItemsDataTable();
        public BusinessPartnersDataTable BusinessPartners { get; } = new BusinessPartnersDataTable();
        public SerialNumbersMasterDataDataTable SerialNumbersMasterData { get; } = new SerialNumbersMasterDataDataTable();
        public SerialBinAccumulatorDataTable SerialBinAccumulator { get; } = new SerialBinAccumulatorDataTable();
        public SerialBatchDetailsInTransactionDataTable SerialBatchDetailsInTransaction { get; } = new SerialBatchDetailsInTransactionDataTable();
        public InventoryTransactionsLogDataTable InventoryTransactionsLog { get; } = new InventoryTransactionsLogDataTable();
        public UoMGroupDetailDataTable UoMGroupDetail { get; } = new UoMGroupDetailDataTable();
        public PrintersDataTable Printers { get; } = new PrintersDataTable();
        public EmployeePrintersDataTable EmployeePrinters { get; } = new EmployeePrintersDataTable();
        public PrintingLayoutSetDataTable PrintingLayoutSet { get; } = new PrintingLayoutSetDataTable();
        public PrinterLayoutsDataTable PrinterLayouts { get; } = new PrinterLayoutsDataTable();
        public PurchaseOrdersDataTable PurchaseOrders { get; } = new PurchaseOrdersDataTable();
        public PurchaseOrders_LinesDataTable PurchaseOrders_Lines { get; } = new PurchaseOrders_LinesDataTable();
        public SalesOrdersDataTable SalesOrders { get; } = new SalesOrdersDataTable();
        public ARInvoiceDataTable ARInvoice { get; } = new ARInvoiceDataTable();
        public InventoryTransferRequestDataTable InventoryTransferRequest { get; } = new InventoryTransferRequestDataTable();
        public ProductionOrdersDataTable ProductionOrders { get; } = new ProductionOrdersDataTable();
        public ProductionOrders_LinesDataTable ProductionOrders_Lines { get; } = new ProductionOrders_LinesDataTable();
        public PickListsDataTable PickLists { get; } = new PickListsDataTable();
        public PickLists_LinesDataTable PickLists_Lines { get; } = new PickLists_LinesDataTable();
        /// <summary>
        /// The header tables from here to ARCreditMemo share one class and differ only in the
        /// constructor argument.
        /// </summary>
        public DocumentHeadersDataTable GoodsReceipt { get; } = new DocumentHeadersDataTable("OIGN");
        public DocumentHeadersDataTable GoodsIssue { get; } = new DocumentHeadersDataTable("OIGE");
        public DocumentHeadersDataTable GoodsReceiptPO { get; } = new DocumentHeadersDataTable("OPDN");
        /// <summary>
        /// The extra argument has the same name:type form as the column specs in the schema
        /// strings.
        /// </summary>
        public DocumentHeadersDataTable PurchaseInvoice { get; } = new DocumentHeadersDataTable("OPCH", "isIns:b");
        public DocumentHeadersDataTable APCreditMemo { get; } = new DocumentHeadersDataTable("ORPC");
        public DocumentHeadersDataTable GoodsReturnPO { get; } = new DocumentHeadersDataTable("ORPD");
        public DocumentHeadersDataTable DeliveryNote { get; } = new DocumentHeadersDataTable("ODLN");
        public DocumentHeadersDataTable InventoryTransfer { get; } = new DocumentHeadersDataTable("OWTR");
        public DocumentHeadersDataTable Returns { get; } = new DocumentHeadersDataTable("ORDN");
        public DocumentHeadersDataTable ARCreditMemo { get; } = new DocumentHeadersDataTable("ORIN");
        public DocumentDraftDataTable DocumentDraft { get; } = new DocumentDraftDataTable();

        /// <summary>
        /// The result is separate from this instance's MobileTransactionHead, so calling it on Me
        /// gives a table whose rows do not appear in Me.MobileTransactionHead.
        /// </summary>
        public MobileTransactionHeadDataTable NewMobileTransactionHeadDataTable()
        {
            return new MobileTransactionHeadDataTable();
        }

        public MobileTransactionLineDataTable NewMobileTransactionLineDataTable()
        {
            return new MobileTransactionLineDataTable();
        }

        public MobileTransactionEntryDataTable NewMobileTransactionEntryDataTable()
        {
            return new MobileTransactionEntryDataTable();
        }

        /// <summary>
        /// Like the other New...DataTable methods, it ignores the instance and returns a fresh
        /// table.
        /// </summary>
        public SerialNumbersMasterDataDataTable NewSerialNumbersMasterDataDataTable()
        {
            return new SerialNumbersMasterDataDataTable();
        }

        public ProductionOrdersDataTable NewProductionOrdersDataTable()
        {
            return new ProductionOrdersDataTable();
        }

        public ProductionOrders_LinesDataTable NewProductionOrders_LinesDataTable()
        {
            return new ProductionOrders_LinesDataTable();
        }
    }
}
