namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// How the document of a mobile transaction head was created; web-based heads are consignment.
    /// </summary>
    public enum CreationType
    {
        Mobile = 0,
        WebBased = 1
    }
}
