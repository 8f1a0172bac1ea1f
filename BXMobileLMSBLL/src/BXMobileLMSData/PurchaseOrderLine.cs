namespace BXMobileLMSData
{
    /// <summary>An open line of a purchase order.</summary>
    public class PurchaseOrderLine : DocumentLine
    {
    }
}
