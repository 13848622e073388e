using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45
{
    static class EnumerableHelper
    {
        /// <summary>
        /// Runs the action on each item while the sequence is enumerated and passes the item on;
        /// nothing runs until the result is enumerated.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
                yield return item;
            }
        }
    }
}
