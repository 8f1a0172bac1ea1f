using System;
using System.Globalization;
using BxDALInterfaces;

namespace BxDALforADONET
{
    /// <summary>
    /// Numbers user-table rows from the Sequences table of the company database. It works inside
    /// the transaction that is open on this thread, so the codes it gives are written, or rolled
    /// back, with the rows that take them.
    /// </summary>
    public class BxADONETSequenceService : BxISequenceService
    {
        private readonly string mySequenceName;

        public BxADONETSequenceService() : this("Code")
        {
        }

        public BxADONETSequenceService(string sequenceName)
        {
            mySequenceName = sequenceName;
        }

        public string GetNextNumber()
        {
            GetBlock(1, out string number, out _);
            return number;
        }

        /// <summary>Reserves count consecutive numbers: blockStart is the first, blockEnd the last.</summary>
        public void GetBlock(int count, out string blockStart, out string blockEnd)
        {
            BxADONETTransaction transaction = BxADONETTransaction.Current;
            if (transaction == null)
                throw new InvalidOperationException("The sequence service needs an open transaction.");

            using (transaction.GetRecordset("INSERT OR IGNORE INTO [Sequences] ([Name], [NextValue]) VALUES (@p0, 1)", mySequenceName))
            {
            }
            using (TxISQLRecordset rs = transaction.GetRecordset(
                "UPDATE [Sequences] SET [NextValue] = [NextValue] + @p1 WHERE [Name] = @p0 RETURNING [NextValue]", mySequenceName, count))
            {
                int next = rs.GetFieldInt("NextValue");
                blockStart = (next - count).ToString(CultureInfo.InvariantCulture);
                blockEnd = (next - 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Advances a number of a reserved block to the next one.</summary>
        public string IncrementSequence(ref string current)
        {
            current = (int.Parse(current, CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture);
            return current;
        }
    }
}
