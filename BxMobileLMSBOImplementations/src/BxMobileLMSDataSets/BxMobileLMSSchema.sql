-- The company database of BxMobileLMS in its plainest form, for SQLite, which stands in for SAP Business One's
-- SQL Server database: SAP Business One tables under their SAP names (only the columns the code uses), the
-- add-on's own tables under their DataSet names.
-- Bools are stored as Y/N, dates as ISO text (yyyy-MM-dd HH:mm:ss), times as HHMM integers.

-- MobileTransactionHead
CREATE TABLE [MobileTransactionHead] ([Code] TEXT, [Name] TEXT, [BusinessLogicUnitID] TEXT, [CardCode] TEXT,
    [DocDate] TEXT, [DocType] INTEGER, [DocEntry] INTEGER, [DocNumber] INTEGER, [ExternalDocNumber] TEXT,
    [IsDraft] TEXT, [OriginatorSystem] TEXT, [CreationDate] TEXT, [CreationTime] INTEGER, [PostingDate] TEXT,
    [PostingTime] INTEGER, [ProcessingDate] TEXT, [ProcessingTime] INTEGER, [ProcessingErrorMessage] TEXT,
    [ProcessingHasError] TEXT, [ProcessingRetryCount] INTEGER, [Ref2] TEXT, [Remarks] TEXT,
    [TransactionStatus] INTEGER, [EmployeeID] INTEGER, [POI] TEXT, [FolioNoFrom] INTEGER, [FolioNoTo] INTEGER,
    PRIMARY KEY ([Code]));

-- MobileTransactionLine
CREATE TABLE [MobileTransactionLine] ([Code] TEXT, [Name] TEXT, [HeadCode] TEXT, [BaseDocType] INTEGER,
    [BaseDocEntry] INTEGER, [BaseDocLine] INTEGER, [BaseCardCode] TEXT, [CloseSourceLine] TEXT, [Currency] TEXT,
    [DistributionRuleCode] TEXT, [AccountCode] TEXT, [DocType] INTEGER, [DocEntry] INTEGER, [DocLine] INTEGER,
    [ItemCode] TEXT, [PriceListNumber] INTEGER, [WHCode] TEXT, [ToWHCode] TEXT, [TransactionStatus] INTEGER,
    [UnitPrice] NUMERIC, [PickListID] INTEGER, PRIMARY KEY ([Code]));

-- MobileTransactionEntry
CREATE TABLE [MobileTransactionEntry] ([Code] TEXT, [Name] TEXT, [HeadCode] TEXT, [LineCode] TEXT, [ItemCode] TEXT,
    [DocType] INTEGER, [DocEntry] INTEGER, [DocLine] INTEGER, [BatchNumber] TEXT, [SerialNumber] TEXT,
    [BinCode] TEXT, [BinCodeInternalNumber] INTEGER, [ToBinCode] TEXT, [ToBinCodeInternalNumber] INTEGER,
    [EmployeeID] INTEGER, [ItemsPerUnit] NUMERIC, [Quantity] NUMERIC, [IsRejected] TEXT, [UoMAbsEntry] INTEGER,
    [UoMCode] TEXT, [BatchExpiryDate] TEXT, [BatchManufacturingDate] TEXT, [BatchAdmissionDate] TEXT,
    [BatchNotes] TEXT, [BatchAttribute1] TEXT, [BatchAttribute2] TEXT, [SerialExpiryDate] TEXT,
    [SerialManufacturingDate] TEXT, [SerialNotes] TEXT, [SerialAttribute1] TEXT, [SerialAttribute2] TEXT,
    [Location] TEXT, [BatchWriteAdmissionDate] TEXT, [BatchWriteExpiryDate] TEXT, [BatchWriteManufacturingDate] TEXT,
    [BatchWriteNotes] TEXT, [TransactionStatus] INTEGER, PRIMARY KEY ([Code]));

-- MobilePickingData
CREATE TABLE [MobilePickingData] ([Code] TEXT, [Name] TEXT, [PickListAbsEntry] INTEGER, [PickListLineNumber] INTEGER,
    [SalesOrderDocEntry] INTEGER, [SalesOrderLineNumber] INTEGER, [ItemCode] TEXT, [ItemName] TEXT,
    [BinInternalNumber] INTEGER, [RecBinInternalNumber] INTEGER, [BatchNumber] TEXT, [RecBatchNumber] TEXT,
    [SerialNumber] TEXT, [RecSerialNumber] TEXT, [PickedQuantity] NUMERIC, [SystemSerialNumber] INTEGER,
    [IsFailed] TEXT, [IsSynchronized] TEXT, [ErrorMessage] TEXT, PRIMARY KEY ([Code]));

-- Items
CREATE TABLE [OITM] ([ItemCode] TEXT, [ItemName] TEXT, [ManBtchNum] TEXT, [ManSerNum] TEXT, [MngMethod] TEXT,
    [IssuePriBy] INTEGER, [InvntItem] TEXT, PRIMARY KEY ([ItemCode]));

-- WarehouseItems
CREATE TABLE [OITW] ([ItemCode] TEXT, [WhsCode] TEXT, [OnHand] NUMERIC, PRIMARY KEY ([ItemCode], [WhsCode]));

-- BusinessPartners
CREATE TABLE [OCRD] ([CardCode] TEXT, [CardName] TEXT, [CardType] TEXT, PRIMARY KEY ([CardCode]));

-- SerialNumbersMasterData
CREATE TABLE [OSRN] ([AbsEntry] INTEGER, [ItemCode] TEXT, [SysNumber] INTEGER, [DistNumber] TEXT, [MnfSerial] TEXT,
    PRIMARY KEY ([AbsEntry]));

-- Batch numbers (master data) and bin locations, read with pick list rows
CREATE TABLE [OBTN] ([AbsEntry] INTEGER, [ItemCode] TEXT, [DistNumber] TEXT, PRIMARY KEY ([AbsEntry]));
CREATE TABLE [OBIN] ([AbsEntry] INTEGER, [BinCode] TEXT, [WhsCode] TEXT, PRIMARY KEY ([AbsEntry]));

-- SerialBinAccumulator
CREATE TABLE [OSBQ] ([AbsEntry] INTEGER, [ItemCode] TEXT, [SnBMDAbs] INTEGER, [BinAbs] INTEGER, [WhsCode] TEXT,
    [OnHandQty] NUMERIC, PRIMARY KEY ([AbsEntry]));

-- SerialBatchDetailsInTransaction
CREATE TABLE [ITL1] ([LogEntry] INTEGER, [ItemCode] TEXT, [MdAbsEntry] INTEGER, [AllocQty] NUMERIC,
    PRIMARY KEY ([LogEntry], [MdAbsEntry]));

-- InventoryTransactionsLog
CREATE TABLE [OITL] ([LogEntry] INTEGER, [ApplyType] INTEGER, [ApplyEntry] INTEGER, PRIMARY KEY ([LogEntry]));

-- SerialNumberQuantities
CREATE TABLE [OSRQ] ([MdAbsEntry] INTEGER, [ItemCode] TEXT, [SysNumber] INTEGER, [WhsCode] TEXT, [Quantity] NUMERIC,
    [CommitQty] NUMERIC, PRIMARY KEY ([MdAbsEntry], [WhsCode]));

-- UoMGroupDetail
CREATE TABLE [UGP1] ([UgpEntry] INTEGER, [UomEntry] INTEGER, [BaseQty] NUMERIC, [AltQty] NUMERIC,
    PRIMARY KEY ([UgpEntry], [UomEntry]));

-- SBOAdministration
CREATE TABLE [OADM] ([Code] INTEGER, [QtyDec] INTEGER, [BackOrdr] TEXT, PRIMARY KEY ([Code]));

-- BusinessPlaces
CREATE TABLE [OBPL] ([BPLId] INTEGER, [BPLName] TEXT, [Disabled] TEXT, PRIMARY KEY ([BPLId]));

-- The business places the employees may work in
CREATE TABLE [EmployeeBusinessPlaces] ([EmployeeID] INTEGER, [BPLId] INTEGER, PRIMARY KEY ([EmployeeID], [BPLId]));

-- Warehouses and their business place
CREATE TABLE [OWHS] ([WhsCode] TEXT, [BPLid] INTEGER, PRIMARY KEY ([WhsCode]));

-- Printers
CREATE TABLE [Printers] ([Code] TEXT, [Name] TEXT, [Active] TEXT, PRIMARY KEY ([Code]));

-- EmployeePrinters
CREATE TABLE [EmployeePrinters] ([Code] TEXT, [Name] TEXT, [EmployeeID] INTEGER, [PrinterCode] TEXT,
    PRIMARY KEY ([Code]));

-- PrintingLayoutSet
CREATE TABLE [PrintingLayoutSet] ([Code] TEXT, [Name] TEXT, PRIMARY KEY ([Code]));

-- PrinterLayouts
CREATE TABLE [PrinterLayouts] ([Code] TEXT, [Name] TEXT, [PrinterCode] TEXT, [LayoutSetCode] TEXT,
    PRIMARY KEY ([Code]));

-- PurchaseOrders
CREATE TABLE [OPOR] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- PurchaseOrders_Lines
CREATE TABLE [POR1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, PRIMARY KEY ([DocEntry], [LineNum]));

-- SalesOrders
CREATE TABLE [ORDR] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- SalesOrders_Lines
CREATE TABLE [RDR1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, PRIMARY KEY ([DocEntry], [LineNum]));

-- ARInvoice
CREATE TABLE [OINV] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- ARInvoice_Lines
CREATE TABLE [INV1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, PRIMARY KEY ([DocEntry], [LineNum]));

-- InventoryTransferRequest
CREATE TABLE [OWTQ] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, [Filler] TEXT, [ToWhsCode] TEXT, PRIMARY KEY ([DocEntry]));

-- InventoryTransferRequest_Lines
CREATE TABLE [WTQ1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, [FromWhsCod] TEXT, PRIMARY KEY ([DocEntry], [LineNum]));

-- ProductionOrders
CREATE TABLE [OWOR] ([DocEntry] INTEGER, [DocNum] INTEGER, [Status] TEXT, [DueDate] TEXT, [ItemCode] TEXT,
    [Warehouse] TEXT, [PlannedQty] NUMERIC, [CmpltQty] NUMERIC, PRIMARY KEY ([DocEntry]));

-- ProductionOrders_Lines
CREATE TABLE [WOR1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [wareHouse] TEXT, [IssueType] TEXT,
    [ItemType] INTEGER, [PlannedQty] NUMERIC, [IssuedQty] NUMERIC, PRIMARY KEY ([DocEntry], [LineNum]));

-- PickLists
CREATE TABLE [OPKL] ([AbsEntry] INTEGER, [Name] TEXT, [PickDate] TEXT, [Status] TEXT, PRIMARY KEY ([AbsEntry]));

-- PickLists_Lines
CREATE TABLE [PKL1] ([AbsEntry] INTEGER, [PickEntry] INTEGER, [OrderEntry] INTEGER, [OrderLine] INTEGER,
    [BaseObject] INTEGER, [PickStatus] TEXT, [PickQtty] NUMERIC, [RelQtty] NUMERIC, [DeliveryAddress] TEXT,
    [MobileSerialBatch] TEXT, PRIMARY KEY ([AbsEntry], [PickEntry]));

-- PickLists_SerialBatchBinDetails
CREATE TABLE [PKL2] ([AbsEntry] INTEGER, [PickEntry] INTEGER, [SnBMDAbs] INTEGER, [BinAbs] INTEGER,
    [PickQtty] NUMERIC, PRIMARY KEY ([AbsEntry], [PickEntry], [SnBMDAbs], [BinAbs]));

-- InventoryCounting
CREATE TABLE [OINC] ([DocEntry] INTEGER, [DocNum] INTEGER, [CountDate] TEXT, [Status] TEXT, [BPLId] INTEGER,
    [Taker1Id] INTEGER, [CounterName] TEXT, PRIMARY KEY ([DocEntry]));

-- GoodsReceipt
CREATE TABLE [OIGN] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- GoodsIssue
CREATE TABLE [OIGE] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- GoodsReceiptPO
CREATE TABLE [OPDN] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- PurchaseInvoice
CREATE TABLE [OPCH] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, [isIns] TEXT, PRIMARY KEY ([DocEntry]));

-- PurchaseInvoice_Lines
CREATE TABLE [PCH1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, PRIMARY KEY ([DocEntry], [LineNum]));

-- APCreditMemo
CREATE TABLE [ORPC] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- GoodsReturnPO
CREATE TABLE [ORPD] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- DeliveryNote
CREATE TABLE [ODLN] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- InventoryTransfer
CREATE TABLE [OWTR] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- Returns
CREATE TABLE [ORDN] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- ARCreditMemo
CREATE TABLE [ORIN] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, PRIMARY KEY ([DocEntry]));

-- DocumentDraft
CREATE TABLE [ODRF] ([DocEntry] INTEGER, [DocNum] INTEGER, [DocStatus] TEXT, [CardCode] TEXT, [CardName] TEXT,
    [DocDate] TEXT, [ShipToCode] TEXT, [BPLId] INTEGER, [Filler] TEXT, [ToWhsCode] TEXT, [ObjType] INTEGER,
    [TransferType] TEXT, PRIMARY KEY ([DocEntry]));

-- DocumentDraft_Lines
CREATE TABLE [DRF1] ([DocEntry] INTEGER, [LineNum] INTEGER, [ItemCode] TEXT, [Dscription] TEXT, [Quantity] NUMERIC,
    [OpenQty] NUMERIC, [WhsCode] TEXT, [LineStatus] TEXT, [UomEntry] INTEGER, [UomCode] TEXT, [NumPerMsr] NUMERIC,
    [ShipToCode] TEXT, [ShipToDesc] TEXT, [Address] TEXT, [FromWhsCod] TEXT, [BaseType] INTEGER,
    PRIMARY KEY ([DocEntry], [LineNum]));

-- The settings of the add-on by code (bools as Y/N)
CREATE TABLE [Settings] ([Code] TEXT, [Value] TEXT, PRIMARY KEY ([Code]));

-- The sequences that number the rows of the add-on's tables
CREATE TABLE [Sequences] ([Name] TEXT, [NextValue] INTEGER, PRIMARY KEY ([Name]));

-- User queries (OUQR) and their categories (OQCN)
CREATE TABLE [OUQR] ([IntrnalKey] INTEGER, [QCategory] INTEGER, [QName] TEXT, [QString] TEXT, PRIMARY KEY ([IntrnalKey]));
CREATE TABLE [OQCN] ([CategoryId] INTEGER, [CatName] TEXT, PRIMARY KEY ([CategoryId]));
