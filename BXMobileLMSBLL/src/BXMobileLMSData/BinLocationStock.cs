namespace BXMobileLMSData
{
    /// <summary>The stock of an item in a warehouse.</summary>
    public class BinLocationStock
    {
        public string WarehouseCode { get; set; }

        public string ItemCode { get; set; }

        public decimal OnHandQuantity { get; set; }
    }
}
