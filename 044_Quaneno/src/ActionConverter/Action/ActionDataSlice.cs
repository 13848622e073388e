/*
 * Holds one time slice of single-channel action data: its start, duration, level and mark, tick
 * and period counts, and a slice type that starts as Action. Every byte buffer and the mark and
 * duty-section lists start empty rather than null, so code can append output to them without null
 * checks.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class ActionDataSlice
    {
        internal double Time { get; set; }

        internal double Duration { get; set; }

        internal double Level { get; set; }

        internal IMark Mark { get; set; }

        internal int TimeBaseCount { get; set; }

        internal int PeriodCount { get; set; }

        internal ActionDataSliceType Type { get; set; } = ActionDataSliceType.Action;

        internal List<IMark> Marks { get; set; } = new List<IMark>();

        internal List<byte> DutyOnBytes { get; set; } = new List<byte>();

        internal List<byte> DutyOffBytes { get; set; } = new List<byte>();

        internal List<byte> ExtensionBytes { get; set; } = new List<byte>();

        internal List<byte> ActionMarkBytes { get; set; } = new List<byte>();

        internal List<DutySection> DutySections { get; set; } = new List<DutySection>();

        internal List<byte> EndCodeBytes { get; set; } = new List<byte>();

        internal List<byte> InformationBytes { get; set; } = new List<byte>();

    }
}
