namespace BXMobileLMSData
{
    /// <summary>An item as the lines need it.</summary>
    public class Item
    {
        public bool IsInventoryItem { get; set; }

        public bool ManageBatchNumbers { get; set; }

        public bool ManageSerialNumbers { get; set; }
    }
}
