// Stand-in for the SAP Business One DI API (SAPbobsCOM): the company service and the serial number
// details service, which keeps serial details per company in memory.
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public enum ServiceTypes
    {
        SerialNumberDetailsService
    }

    public enum SerialNumberDetailsServiceDataInterfaces
    {
        sndsSerialNumberDetailParams
    }

    public class CompanyService
    {
        private readonly Company myCompany;

        internal CompanyService(Company company)
        {
            myCompany = company;
        }

        public object GetBusinessService(ServiceTypes serviceType)
        {
            return new SerialNumberDetailsService(myCompany);
        }
    }

    public class SerialNumberDetailParams
    {
        public int DocEntry { get; set; }
    }

    public class SerialNumberDetail : DIFields
    {
        public int DocEntry { get => Get<int>(); set => Set(value); }
        public string SerialNumber { get => Get<string>(); set => Set(value); }
    }

    /// <summary>Reads and writes the details of a serial number by its entry.</summary>
    public class SerialNumberDetailsService
    {
        private readonly Company myCompany;

        internal SerialNumberDetailsService(Company company)
        {
            myCompany = company;
        }

        public object GetDataInterface(SerialNumberDetailsServiceDataInterfaces dataInterface)
        {
            return new SerialNumberDetailParams();
        }

        /// <summary>The stored details of the serial, or new details for an entry not written yet.</summary>
        public SerialNumberDetail Get(SerialNumberDetailParams parameters)
        {
            var detail = new SerialNumberDetail { DocEntry = parameters.DocEntry };
            if (myCompany.Store.SerialNumberDetails.TryGetValue(parameters.DocEntry, out Dictionary<string, object> stored))
                detail.Values = DIFields.CopyBag(stored);
            return detail;
        }

        public void Update(SerialNumberDetail detail)
        {
            myCompany.Store.SerialNumberDetails[detail.DocEntry] = DIFields.CopyBag(detail.Values);
        }
    }
}
