namespace BXMobileLMSData
{
    /// <summary>A manual line of a production order, with the quantities prepared on handhelds.</summary>
    public class ProductionOrderLine
    {
        public int LineNumber { get; set; }

        public string ItemNo { get; set; }

        public Item Item { get; set; }

        public string Warehouse { get; set; }

        /// <summary>Negative for a by-product.</summary>
        public decimal PlannedQuantity { get; set; }

        public decimal IssuedQuantity { get; set; }

        public decimal PreparedForIssueQuantity { get; set; }

        public decimal PreparedForIssueQuantityForUser { get; set; }

        public decimal PreparedForReturnQuantity { get; set; }

        public decimal PreparedForReceiptByProductQuantity { get; set; }

        public bool AvailableStocksInWarehouse { get; set; }
    }
}
