namespace BxDALInterfaces
{
    /// <summary>
    /// Gives the codes of new user-table rows.
    /// </summary>
    public interface BxISequenceService
    {
        string GetNextNumber();
    }
}
