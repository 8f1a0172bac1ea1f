using System.Collections.Generic;

namespace BxLibCore
{
    /// <summary>
    /// The dictionary used across the business objects.
    /// </summary>
    public class BxDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
