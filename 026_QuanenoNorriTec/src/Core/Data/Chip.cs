/*
 * Describes one chip: its series, memory, table and IO limits, and two option maps keyed by
 * OptionTypes. Each part starts as a fresh empty object, so none is null unless reassigned.
 */
namespace Quaneno.NorriTec.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class Chip
    {
        public IcSeries Name { get; set; }

        public Memory Memory { get; set; } = new Memory();

        public Table Table { get; set; } = new Table();

        public IO Io { get; set; } = new IO();

        public Dictionary<OptionTypes, string> InternalOptions { get; set; } = new Dictionary<OptionTypes, string>();

        public Dictionary<OptionTypes, string> Options { get; set; } = new Dictionary<OptionTypes, string>();
    }
}
