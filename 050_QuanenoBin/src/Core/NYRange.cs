/*
 * Holds range settings: Range starts at -1 until it is set, alongside a step table type.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    public class NYRange : IRange
    {
        public int Range { get; set; } = -1;
        public StepTableType StepTableType { get; set; }

        public NYRange() { }
    }
}
