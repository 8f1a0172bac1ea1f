using System.Collections.Generic;

namespace TxBOImplementations
{
    /// <summary>The result of a user query: its field names and its rows, each a list of field values (null for NULL).</summary>
    public class TxUserQueryResult
    {
        public List<string> FieldNames { get; } = new List<string>();

        public List<List<object>> Rows { get; } = new List<List<object>>();
    }
}
