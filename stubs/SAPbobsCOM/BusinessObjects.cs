// Stand-in for the SAP Business One DI API (SAPbobsCOM): the business objects that the code uses,
// kept as property bags that the company stores by key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SAPbobsCOM
{
    public enum BoObjectTypes
    {
        oInvoices = 13,
        oCreditNotes = 14,
        oDeliveryNotes = 15,
        oReturns = 16,
        oOrders = 17,
        oPurchaseInvoices = 18,
        oPurchaseDeliveryNotes = 20,
        oPurchaseOrders = 22,
        oInventoryGenEntry = 59,
        oInventoryGenExit = 60,
        oStockTransfer = 67,
        oPickLists = 156,
        oProductionOrders = 202,
        oInventoryTransferRequest = 1250000001
    }

    public enum InvBaseDocTypeEnum
    {
        InventoryTransferRequest = 1250000001
    }

    public enum BinActionTypeEnum
    {
        batToWarehouse = 1,
        batFromWarehouse = 2
    }

    public enum BoStatus
    {
        bost_Open = 0,
        bost_Close = 1
    }

    /// <summary>Properties kept by name, so that a business object can be stored and copied whole.</summary>
    public abstract class DIFields
    {
        internal Dictionary<string, object> Values = new Dictionary<string, object>();

        internal virtual Dictionary<string, object> Bag => Values;

        protected T Get<T>([CallerMemberName] string name = null)
        {
            return Bag.TryGetValue(name, out object value) ? (T)value : default(T);
        }

        protected void Set(object value, [CallerMemberName] string name = null)
        {
            Bag[name] = value;
        }

        /// <summary>A collection held by the current bag, made on first use.</summary>
        protected T Child<T>([CallerMemberName] string name = null) where T : DIFields, new()
        {
            if (!Bag.TryGetValue(name, out object value))
                Bag[name] = value = new T();
            return (T)value;
        }

        internal virtual DIFields Copy()
        {
            DIFields copy = (DIFields)MemberwiseClone();
            copy.Values = CopyBag(Values);
            return copy;
        }

        internal static Dictionary<string, object> CopyBag(Dictionary<string, object> bag)
        {
            return bag.ToDictionary(p => p.Key, p => p.Value is DIFields fields ? fields.Copy() : p.Value);
        }
    }

    /// <summary>A line collection: it starts with one empty line; Add appends a line and makes it current.</summary>
    public abstract class DILines : DIFields
    {
        internal List<Dictionary<string, object>> Lines = new List<Dictionary<string, object>> { new Dictionary<string, object>() };
        internal int CurrentLine;

        internal override Dictionary<string, object> Bag => Lines[CurrentLine];

        public int Count => Lines.Count;

        public void SetCurrentLine(int lineNum)
        {
            if (lineNum < 0 || lineNum >= Lines.Count)
                throw new ArgumentOutOfRangeException(nameof(lineNum));
            CurrentLine = lineNum;
        }

        public void Add()
        {
            Lines.Add(new Dictionary<string, object>());
            CurrentLine = Lines.Count - 1;
        }

        internal override DIFields Copy()
        {
            DILines copy = (DILines)base.Copy();
            copy.Lines = Lines.Select(CopyBag).ToList();
            // A loaded object starts at its first line.
            copy.CurrentLine = 0;
            return copy;
        }
    }

    /// <summary>
    /// A business object of a company: Add stores it under a new key, GetByKey loads what was
    /// stored, Update writes it back. A failing call returns non-zero (or false) and sets the
    /// company's last error.
    /// </summary>
    public abstract class DIBusinessObject : DIFields
    {
        private readonly Company myCompany;
        private readonly BoObjectTypes myObjectType;
        private readonly string myKeyName;

        internal DIBusinessObject(Company company, BoObjectTypes objectType, string keyName)
        {
            myCompany = company;
            myObjectType = objectType;
            myKeyName = keyName;
        }

        internal int Key => Values.TryGetValue(myKeyName, out object key) ? (int)key : 0;

        private Dictionary<int, Dictionary<string, object>> Stored => myCompany.Store.Of(myObjectType);

        /// <summary>
        /// The DI API's Add also checks the item codes, quantities, stock and other fields and
        /// works out the totals, and fails when they are wrong; this stub only checks that each
        /// line's base document is stored, then stores the object.
        /// </summary>
        public int Add()
        {
            // A line may refer to a base document only when the company holds it.
            if (Values.TryGetValue("Lines", out object lines))
            {
                foreach (Dictionary<string, object> line in ((DILines)lines).Lines)
                {
                    if (line.TryGetValue("BaseEntry", out object baseEntry) && line.TryGetValue("BaseType", out object baseType)
                        && !myCompany.Store.Of((BoObjectTypes)Convert.ToInt32(baseType)).ContainsKey((int)baseEntry))
                        return myCompany.SetError(-2028, "The base document " + baseType + " " + baseEntry + " does not exist");
                }
            }
            int key = Stored.Keys.DefaultIfEmpty(0).Max() + 1;
            Values[myKeyName] = key;
            Stored[key] = CopyBag(Values);
            myCompany.SetNewObjectKey(key);
            return 0;
        }

        public bool GetByKey(int key)
        {
            if (!Stored.TryGetValue(key, out Dictionary<string, object> stored))
            {
                myCompany.SetError(-2028, "No matching records found (" + myObjectType + " " + key + ")");
                return false;
            }
            Values = CopyBag(stored);
            return true;
        }

        public int Update()
        {
            if (!Stored.ContainsKey(Key))
                return myCompany.SetError(-1, "The object to update was not loaded (" + myObjectType + ")");
            Stored[Key] = CopyBag(Values);
            return 0;
        }
    }

    public class Documents : DIBusinessObject
    {
        internal Documents(Company company, BoObjectTypes objectType) : base(company, objectType, "DocEntry")
        {
        }

        public int DocEntry => Get<int>();

        public BoStatus DocumentStatus => Get<BoStatus>();

        public string CardCode { get => Get<string>(); set => Set(value); }
        public DateTime DocDate { get => Get<DateTime>(); set => Set(value); }
        public string Comments { get => Get<string>(); set => Set(value); }
        public string Reference2 { get => Get<string>(); set => Set(value); }
        public int DocumentsOwner { get => Get<int>(); set => Set(value); }
        public int BPL_IDAssignedToInvoice { get => Get<int>(); set => Set(value); }
        public UserFields UserFields => Child<UserFields>();
        public DocumentsAdditionalExpenses Expenses => Child<DocumentsAdditionalExpenses>();
        public DocumentPackages Packages => Child<DocumentPackages>();

        public Document_Lines Lines
        {
            get
            {
                Document_Lines lines = Child<Document_Lines>();
                lines.Owner = this;
                return lines;
            }
        }

        /// <summary>Closes the loaded document.</summary>
        public int Close()
        {
            Set(BoStatus.bost_Close, nameof(DocumentStatus));
            return Update();
        }
    }

    public class Document_Lines : DILines
    {
        internal Documents Owner;

        public int DocEntry => Owner.DocEntry;

        public int LineNum => CurrentLine;

        public string ItemCode { get => Get<string>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
        public string WarehouseCode { get => Get<string>(); set => Set(value); }
        public int UoMEntry { get => Get<int>(); set => Set(value); }
        public int BaseType { get => Get<int>(); set => Set(value); }
        public int BaseEntry { get => Get<int>(); set => Set(value); }
        public int BaseLine { get => Get<int>(); set => Set(value); }
        public BatchNumbers BatchNumbers => Child<BatchNumbers>();
        public SerialNumbers SerialNumbers => Child<SerialNumbers>();
        public DocumentLinesBinAllocations BinAllocations => Child<DocumentLinesBinAllocations>();
        public DocumentLinesAdditionalExpenses Expenses => Child<DocumentLinesAdditionalExpenses>();
    }

    public class DocumentsAdditionalExpenses : DILines
    {
        public int ExpenseCode { get => Get<int>(); set => Set(value); }
        public double LineTotal { get => Get<double>(); set => Set(value); }
        public string Remarks { get => Get<string>(); set => Set(value); }
    }

    public class DocumentLinesAdditionalExpenses : DILines
    {
        public int ExpenseCode { get => Get<int>(); set => Set(value); }
        public double LineTotal { get => Get<double>(); set => Set(value); }
    }

    public class DocumentPackages : DILines
    {
        public int Number { get => Get<int>(); set => Set(value); }
        public DocumentPackageItems Items => Child<DocumentPackageItems>();
    }

    public class DocumentPackageItems : DILines
    {
        public string ItemCode { get => Get<string>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
    }

    /// <summary>The user-defined fields of a business object.</summary>
    public class UserFields : DIFields
    {
        public Fields Fields => Child<Fields>();
    }

    /// <summary>User-defined fields by name (or by position, in the order they were written).</summary>
    public class Fields : DIFields
    {
        public int Count => Values.Count;

        /// <summary>
        /// Any name can be read or written here: a name never written reads as null and writing it
        /// adds it, and Count and positions cover only the names written so far. In the DI API only
        /// the user-defined fields that exist on the table can be reached, and Count counts those.
        /// </summary>
        public Field Item(object index)
        {
            return new Field(Values, index is int position ? Values.Keys.ElementAt(position) : (string)index);
        }
    }

    public class Field
    {
        private readonly Dictionary<string, object> myValues;

        internal Field(Dictionary<string, object> values, string name)
        {
            myValues = values;
            Name = name;
        }

        public string Name { get; }

        public object Value
        {
            get => myValues.TryGetValue(Name, out object value) ? value : null;
            set => myValues[Name] = value;
        }
    }

    public class PickLists : DIBusinessObject
    {
        internal PickLists(Company company, BoObjectTypes objectType) : base(company, objectType, "AbsoluteEntry")
        {
        }

        public int AbsoluteEntry => Get<int>();

        public PickLists_Lines Lines => Child<PickLists_Lines>();

        /// <summary>Loads the pick list with its released allocations.</summary>
        public bool GetReleasedAllocation(int absoluteEntry)
        {
            return GetByKey(absoluteEntry);
        }
    }

    public class PickLists_Lines : DILines
    {
        public int LineNumber => CurrentLine;
        public int OrderEntry { get => Get<int>(); set => Set(value); }
        public int OrderRowID { get => Get<int>(); set => Set(value); }
        public double PickedQuantity { get => Get<double>(); set => Set(value); }
        public double ReleasedQuantity { get => Get<double>(); set => Set(value); }
        public BatchNumbers BatchNumbers => Child<BatchNumbers>();
        public SerialNumbers SerialNumbers => Child<SerialNumbers>();
        public DocumentLinesBinAllocations BinAllocations => Child<DocumentLinesBinAllocations>();
    }

    public class ProductionOrders : DIBusinessObject
    {
        internal ProductionOrders(Company company, BoObjectTypes objectType) : base(company, objectType, "AbsoluteEntry")
        {
        }

        public int AbsoluteEntry => Get<int>();

        public ProductionOrders_Lines Lines => Child<ProductionOrders_Lines>();
    }

    public class ProductionOrders_Lines : DILines
    {
        public int LineNumber => CurrentLine;
        public double PlannedQuantity { get => Get<double>(); set => Set(value); }
        public double IssuedQuantity { get => Get<double>(); set => Set(value); }
        public BatchNumbers BatchNumbers => Child<BatchNumbers>();
        public SerialNumbers SerialNumbers => Child<SerialNumbers>();
    }

    public class StockTransfer : DIBusinessObject
    {
        internal StockTransfer(Company company, BoObjectTypes objectType) : base(company, objectType, "DocEntry")
        {
        }

        public int DocEntry => Get<int>();

        public string CardCode { get => Get<string>(); set => Set(value); }
        public DateTime DocDate { get => Get<DateTime>(); set => Set(value); }
        public string Comments { get => Get<string>(); set => Set(value); }
        public string FromWarehouse { get => Get<string>(); set => Set(value); }
        public string ToWarehouse { get => Get<string>(); set => Set(value); }
        public UserFields UserFields => Child<UserFields>();
        public StockTransfer_Lines Lines => Child<StockTransfer_Lines>();
    }

    public class StockTransfer_Lines : DILines
    {
        public int LineNum => CurrentLine;
        public double RemainingOpenInventoryQuantity { get => Get<double>(); set => Set(value); }
        public string ItemCode { get => Get<string>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
        public string FromWarehouseCode { get => Get<string>(); set => Set(value); }
        public string WarehouseCode { get => Get<string>(); set => Set(value); }
        public InvBaseDocTypeEnum BaseType { get => Get<InvBaseDocTypeEnum>(); set => Set(value); }
        public int BaseEntry { get => Get<int>(); set => Set(value); }
        public int BaseLine { get => Get<int>(); set => Set(value); }
        public BatchNumbers BatchNumbers => Child<BatchNumbers>();
        public SerialNumbers SerialNumbers => Child<SerialNumbers>();
        public StockTransferLinesBinAllocations BinAllocations => Child<StockTransferLinesBinAllocations>();
    }

    public class StockTransferLinesBinAllocations : DILines
    {
        public int BinAbsEntry { get => Get<int>(); set => Set(value); }
        public int SerialAndBatchNumbersBaseLine { get => Get<int>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
        public BinActionTypeEnum BinActionType { get => Get<BinActionTypeEnum>(); set => Set(value); }
    }

    public class BatchNumbers : DILines
    {
        public string BatchNumber { get => Get<string>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
        public DateTime ExpiryDate { get => Get<DateTime>(); set => Set(value); }
        public DateTime ManufacturingDate { get => Get<DateTime>(); set => Set(value); }
        public DateTime AddmisionDate { get => Get<DateTime>(); set => Set(value); }
        public string Notes { get => Get<string>(); set => Set(value); }
    }

    public class SerialNumbers : DILines
    {
        public int SystemSerialNumber { get => Get<int>(); set => Set(value); }
        public string InternalSerialNumber { get => Get<string>(); set => Set(value); }
    }

    public class DocumentLinesBinAllocations : DILines
    {
        public int BinAbsEntry { get => Get<int>(); set => Set(value); }
        public int SerialAndBatchNumbersBaseLine { get => Get<int>(); set => Set(value); }
        public double Quantity { get => Get<double>(); set => Set(value); }
    }
}
