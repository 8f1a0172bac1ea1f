// Stand-in for the SAP Business One DI API (SAPbobsCOM), which cannot be had here. It keeps the
// business objects in memory per company; it computes no prices, stock or accounting.
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public enum BoWfTransOpt
    {
        wf_RollBack = 0,
        wf_Commit = 1
    }

    /// <summary>
    /// A connection to a company. Every Company connected to the same CompanyDB shares its
    /// business objects; a transaction keeps a copy of them to return to on rollback.
    /// </summary>
    public class Company
    {
        private static readonly Dictionary<string, CompanyStore> ourStores = new Dictionary<string, CompanyStore>();

        private CompanyStore myTransactionStart;
        private string myNewObjectKey = "";
        private string myLastErrorDescription = "";

        public string CompanyDB { get; set; }

        public bool Connected { get; private set; }

        public bool InTransaction => myTransactionStart != null;

        internal CompanyStore Store
        {
            get
            {
                lock (ourStores)
                    return ourStores[CompanyDB ?? ""];
            }
        }

        /// <summary>
        /// Always returns 0 and needs no server or login; the DI API's Connect returns a non-zero
        /// code when it cannot log on to the company.
        /// </summary>
        public int Connect()
        {
            lock (ourStores)
            {
                if (!ourStores.ContainsKey(CompanyDB ?? ""))
                    ourStores[CompanyDB ?? ""] = new CompanyStore();
            }
            Connected = true;
            return 0;
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public void StartTransaction()
        {
            myTransactionStart = Store.Copy();
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (endType == BoWfTransOpt.wf_RollBack && myTransactionStart != null)
            {
                lock (ourStores)
                    ourStores[CompanyDB ?? ""] = myTransactionStart;
            }
            myTransactionStart = null;
        }

        public object GetBusinessObject(BoObjectTypes objectType)
        {
            switch (objectType)
            {
                case BoObjectTypes.oPickLists:
                    return new PickLists(this, objectType);
                case BoObjectTypes.oProductionOrders:
                    return new ProductionOrders(this, objectType);
                case BoObjectTypes.oStockTransfer:
                case BoObjectTypes.oInventoryTransferRequest:
                    return new StockTransfer(this, objectType);
                default:
                    return new Documents(this, objectType);
            }
        }

        public CompanyService GetCompanyService()
        {
            return new CompanyService(this);
        }

        /// <summary>The key of the object added last.</summary>
        public string GetNewObjectKey()
        {
            return myNewObjectKey;
        }

        public string GetLastErrorDescription()
        {
            return myLastErrorDescription;
        }

        internal void SetNewObjectKey(int key)
        {
            myNewObjectKey = key.ToString();
        }

        internal int SetError(int code, string description)
        {
            myLastErrorDescription = description;
            return code;
        }
    }

    /// <summary>The business objects of one company, by object type and key.</summary>
    internal class CompanyStore
    {
        internal Dictionary<BoObjectTypes, Dictionary<int, Dictionary<string, object>>> Objects = new Dictionary<BoObjectTypes, Dictionary<int, Dictionary<string, object>>>();
        internal Dictionary<int, Dictionary<string, object>> SerialNumberDetails = new Dictionary<int, Dictionary<string, object>>();

        internal Dictionary<int, Dictionary<string, object>> Of(BoObjectTypes objectType)
        {
            if (!Objects.TryGetValue(objectType, out var objects))
                Objects[objectType] = objects = new Dictionary<int, Dictionary<string, object>>();
            return objects;
        }

        internal CompanyStore Copy()
        {
            return new CompanyStore
            {
                Objects = Objects.ToDictionary(t => t.Key, t => Copy(t.Value)),
                SerialNumberDetails = Copy(SerialNumberDetails)
            };
        }

        private static Dictionary<int, Dictionary<string, object>> Copy(Dictionary<int, Dictionary<string, object>> objects)
        {
            return objects.ToDictionary(o => o.Key, o => DIFields.CopyBag(o.Value));
        }
    }
}
