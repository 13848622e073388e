using System.Collections.Generic;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Lets the option visitors add their keywords to a token table one by one.
    /// </summary>
    internal static class ListExtensions
    {
        public static void AddRange(this List<string> list, params string[] items)
        {
            list.AddRange((IEnumerable<string>)items);
        }
    }
}
