namespace BxLibCore
{
    /// <summary>
    /// A time of day to the minute, stored as SAP does: the integer HHMM.
    /// </summary>
    public struct BxTime
    {
        public BxTime(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
        }

        public int Hour { get; }

        public int Minute { get; }

        public int ToInt()
        {
            return Hour * 100 + Minute;
        }

        public static BxTime FromInt(int hhmm)
        {
            return new BxTime(hhmm / 100, hhmm % 100);
        }
    }
}
