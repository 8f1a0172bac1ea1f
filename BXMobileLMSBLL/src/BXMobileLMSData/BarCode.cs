namespace BXMobileLMSData
{
    /// <summary>A bar code of an item. No bar codes are read yet: nothing uses them.</summary>
    public class BarCode
    {
    }
}
