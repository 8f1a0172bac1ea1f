namespace BXMobileLMSData
{
    /// <summary>A line of a sales order.</summary>
    public class SalesOrderLine
    {
        public int DocEntry { get; set; }

        public int LineNumber { get; set; }
    }
}
