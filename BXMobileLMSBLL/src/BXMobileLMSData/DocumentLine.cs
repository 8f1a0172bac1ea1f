namespace BXMobileLMSData
{
    /// <summary>An open line of a document that items are received against.</summary>
    public abstract class DocumentLine
    {
        public int LineNumber { get; set; }

        public Item Item { get; set; }

        public decimal ItemsPerUnit { get; set; }

        public bool ManageBatchNumbers { get; set; }

        public bool ManageSerialNumbers { get; set; }

        /// <summary>The quantity prepared for receipt on handhelds, in units of the line.</summary>
        public decimal Received { get; set; }
    }
}
