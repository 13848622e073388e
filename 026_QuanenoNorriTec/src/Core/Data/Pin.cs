/*
 * One chip pin: its type, name, display text and its own option map. The strings start empty and
 * the map starts with no entries.
 */
namespace Quaneno.NorriTec.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class Pin
    {
        public PinTypes Type { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Text { get; set; } = string.Empty;

        public Dictionary<OptionTypes, string> Options { get; set; } = new Dictionary<OptionTypes, string>();
    }
}
