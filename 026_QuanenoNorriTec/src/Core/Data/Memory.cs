/*
 * Memory limits of a chip: its name, bit width, and data and section sizes.
 */
namespace Quaneno.NorriTec.Core.Data
{
    using System;
    using System.Runtime.CompilerServices;

    public class Memory
    {
        public string Name { get; set; } = string.Empty;

        public int Bits { get; set; }

        public long DataSize { get; set; }

        /// <summary>
        /// Starts at 64, while every other number starts at 0 and the strings start empty rather
        /// than null.
        /// </summary>
        public int RomLength { get; set; } = 64;

        public long MuteSectionLength { get; set; }

        public long SectionLength { get; set; }

        public string SectionLengthUnit { get; set; } = string.Empty;
    }
}
