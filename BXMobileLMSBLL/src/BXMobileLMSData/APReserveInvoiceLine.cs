namespace BXMobileLMSData
{
    /// <summary>An open line of an A/P reserve invoice.</summary>
    public class APReserveInvoiceLine : DocumentLine
    {
    }
}
