/*
 * One piece of a multi-channel duty pattern: timing, level, mark, encoded bytes and a PinsState
 * map from string to string; Type starts as DutyOn.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class MultiDutySection
    {
        internal double Time { get; set; }

        internal double Duration { get; set; }

        internal double Level { get; set; }

        internal IMark ActionMark { get; set; }

        internal DutySectionType Type { get; set; } = DutySectionType.DutyOn;

        internal Dictionary<string, string> PinsState { get; set; } = new Dictionary<string, string>();

        internal List<byte> Bytes { get; set; } = new List<byte>();

    }
}
