/*
 * A start and end index, both -1 until assigned.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
    class IndexPair
    {
        internal int Start { get; set; } = -1;

        internal int End { get; set; } = -1;

    }
}
