/*
 * Describes one multi-channel time slice: start and end levels held in string-keyed maps, its
 * marks and duty sections, output and extension bytes, and tick and period counts that start at
 * zero. Type defaults to Action and every collection starts empty.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class MultiActionDataSlice
    {
        internal double Time { get; set; }

        internal double Duration { get; set; }

        internal bool IsSecitonLastDataSlice { get; set; }

        internal ActionDataSliceType Type { get; set; } = ActionDataSliceType.Action;

        internal Dictionary<string, double> StartLevels { get; set; } = new Dictionary<string, double>();

        internal Dictionary<string, double> EndLevels { get; set; } = new Dictionary<string, double>();

        internal List<IMark> ActionMarks { get; set; } = new List<IMark>();

        internal List<MultiDutySection> MultiDutySections { get; set; } = new List<MultiDutySection>();

        internal List<byte> Bytes { get; set; } = new List<byte>();

        internal List<byte> ExtensionBytes { get; set; } = new List<byte>();

        internal int TimeBaseCount { get; set; } = 0;

        internal int PeriodCount { get; set; } = 0;
    }
}
