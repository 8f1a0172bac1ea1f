namespace BxDALInterfaces
{
    /// <summary>
    /// A transaction that also spans the SAP Business One DI API company; its SQL runs as in any
    /// other transaction.
    /// </summary>
    public interface BxISBODITransaction : BxIDALTransaction
    {
    }
}
