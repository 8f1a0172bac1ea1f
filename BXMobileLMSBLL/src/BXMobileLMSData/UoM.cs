namespace BXMobileLMSData
{
    /// <summary>A unit of measure of an item. No units are read yet: nothing uses them.</summary>
    public class UoM
    {
    }
}
