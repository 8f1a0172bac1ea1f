using System.Globalization;

namespace BxMobileLMSLocalization
{
    /// <summary>
    /// The texts that the business objects show.
    /// </summary>
    public static class L
    {
        /// <summary>The originator system that transactions generated here carry.</summary>
        public static string BxMobileWH9 => "BxMobileWH9";

        public static string NoSerialFoundForAbsEntryFormat(int absEntry)
        {
            return string.Format(CultureInfo.InvariantCulture, "No serial number found for AbsEntry {0}.", absEntry);
        }

        public static string NoItemFoundForItemCodeFormat(string itemCode)
        {
            return string.Format(CultureInfo.InvariantCulture, "No item found for item code {0}.", itemCode);
        }
    }
}
