namespace BXMobileLMSData
{
    /// <summary>An open line of a transfer document (request or draft).</summary>
    public class StockTransferLine
    {
        public int DocEntry { get; set; }

        public string ItemCode { get; set; }

        /// <summary>The warehouse the line transfers from.</summary>
        public string WarehouseCode { get; set; }

        public bool AvailableStocksInWarehouse { get; set; }
    }
}
