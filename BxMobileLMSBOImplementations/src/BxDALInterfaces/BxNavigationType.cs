/*
 * Which record a navigation step asks for, and where it ended.
 */
namespace BxDALInterfaces
{
    public enum BxNavigationType
    {
        First,
        Next,
        Previous,
        Last
    }

    public enum BxNavigationResultType
    {
        Ok,
        FirstRecord,
        LastRecord
    }
}
