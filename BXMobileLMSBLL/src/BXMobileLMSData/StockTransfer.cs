namespace BXMobileLMSData
{
    /// <summary>A transfer document (request or draft) that a handheld can post against.</summary>
    public class StockTransfer
    {
        public int DocEntry { get; set; }

        /// <summary>Whether any of its lines has stock in its from warehouse.</summary>
        public bool AvailableStocksInWarehouseForLines { get; set; }
    }
}
