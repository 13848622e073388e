/*
 * Table ROM settings for one step: its extension, per-output enable flags, end and mute markers,
 * and data lengths. Extension starts as Extension1.
 */
namespace Quaneno.NorriTec.Core
{
    using Quaneno.Action.Core;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class TableRomStep
    {
        public Extensions Extension { get; set; } = Extensions.Extension1;

        public Dictionary<string, bool> EnableOutputs { get; set; } = new Dictionary<string, bool>();

        public bool IsEndStep { get; set; }

        public bool IsMute { get; set; }

        public int SectionDataLength { get; set; }

        public int StartSecionDataLength { get; set; }
    }
}
