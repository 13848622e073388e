/*
 * Two internal data holders: one pairs an index with a byte list, the other groups a count, a byte
 * list and a list of indexed items, plus a settable Optimization flag.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    internal class LocalSingleStringDataInformation
    {
        internal LocalSingleStringDataInformation(int index, List<byte> data)
        {
            Index = index;
            Data = data;
        }

        internal int Index { get; }
        internal List<byte> Data { get; }
    }

    internal class SingleStringDataInformation
    {
        /// <summary>
        /// The lists are stored as given, not copied, so later changes by the caller show through.
        /// </summary>
        internal SingleStringDataInformation(int count, List<byte> data, List<LocalSingleStringDataInformation> itmes)
        {
            Count = count;
            Data = data;
            Itmes = itmes;
        }

        internal int Count { get; }
        internal List<byte> Data { get; }
        internal List<LocalSingleStringDataInformation> Itmes { get; }
        internal bool Optimization { get; set; }
    }
}
