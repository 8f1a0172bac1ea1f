namespace BXMobileLMSData.Enums
{
    /// <summary>
    /// The kind of transfer a draft is for, as the drafts store it (ODRF.TransferType): between
    /// warehouses or between bins of a warehouse; All asks for drafts of any kind.
    /// </summary>
    public static class VVInventoryTransferType
    {
        public enum VVInventoryTransferTypeEnum
        {
            All,
            Warehouse,
            Bin
        }

        /// <summary>The stored value of the type: its name; null for All.</summary>
        public static string ToString(VVInventoryTransferTypeEnum value)
        {
            return value == VVInventoryTransferTypeEnum.All ? null : value.ToString();
        }
    }
}
