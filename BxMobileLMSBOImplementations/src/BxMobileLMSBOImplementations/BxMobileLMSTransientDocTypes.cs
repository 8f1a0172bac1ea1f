namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Markers stored in a mobile transaction line in place of a base or document line.
    /// </summary>
    public static class BxMobileLMSTransientDocTypes
    {
        /// <summary>Base line of a batch transfer for a sales order.</summary>
        public const int DraftBatchTransfer = -999;

        /// <summary>Document line of a batch delivery for a sales order.</summary>
        public const int DraftDeliveryTransfer = -1000;
    }
}
