/*
 * Plain data holder with six properties and no logic.
 */
using System;

namespace Quaneno.Core
{
    public class MTPFR
    {
        /// <summary>
        /// Internal setters restrict assignment to this assembly, so other assemblies can only read
        /// these values.
        /// </summary>
        public byte Type { get; internal set; }
        public int Frequency { get; internal set; }
        public byte Number { get; internal set; }
        public uint Parameter1 { get; internal set; }
        public uint Parameter2 { get; internal set; }
        public uint Parameter3 { get; internal set; }
    }
}
