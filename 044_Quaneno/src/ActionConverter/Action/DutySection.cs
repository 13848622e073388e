/*
 * One piece of a duty pattern with its own timing, level, mark and encoded bytes; its Type starts
 * as DutyOn.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class DutySection
    {
        internal double Time { get; set; }

        internal double Duration { get; set; }

        internal double Level { get; set; }

        internal IMark ActionMark { get; set; }

        internal DutySectionType Type { get; set; } = DutySectionType.DutyOn;

        internal List<byte> Bytes { get; set; } = new List<byte>();

    }
}
