/*
 * Holds a chip group's bus widths and a name-keyed map of reserved bits. Each of the four bit
 * properties looks up a fixed key in that map and yields null when the key is absent, so the map
 * must be filled before they are read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaneno.Core
{
    [DebuggerDisplay("ChipFamilyInfo {Group}")]
    internal class ChipFamilyInfo : IChipFamilyInfo, ICloneable
    {
        #region Const, Readonly

        public readonly Dictionary<string, ISwReservedBit> ReservedBitMap = new Dictionary<string, ISwReservedBit>();

        #endregion

        #region IChipFamilyInfo

        public ISwReservedBit CodeChecksumBit => GetReservedBit("checksum");

        public ISwReservedBit EnforceProgramBit => GetReservedBit("enforce-program");

        public ISwReservedBit RollingCode => GetReservedBit("rolling-code");

        public ISwReservedBit ReleaseModeBit => GetReservedBit("release-mode");

        #endregion

        #region Properties

        public ChipGroup Group { get; internal set; }

        public int RambusWidth { get; internal set; }

        public int RombusWidth { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// MemberwiseClone is shallow, so the clone and the original share the same ReservedBitMap
        /// dictionary and entries added through one appear in the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        private ISwReservedBit GetReservedBit(string name)
        {
            // A missing name gives null rather than an exception, and callers must handle that.
            if (!this.ReservedBitMap.TryGetValue(name, out ISwReservedBit bit))
            {
                return null;
            }
            return bit;
        }

        #endregion
    }
}
