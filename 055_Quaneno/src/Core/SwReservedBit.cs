/*
 * Holds where a reserved bit sits (byte offset from the config block and bit offset), its enabling
 * value and a name; Clone makes a shallow member-wise copy.
 */
using System;

namespace Quaneno.Core
{
	// cSpell:disable
	internal class SwReservedBit : ISwReservedBit, System.ICloneable
	{
		/// <summary>ISwReservedBit.AddressOffsetFromConfigBlockInByte の実装</summary>
		public int AddressOffsetFromConfigBlockInByte { get; set; }

        public string Name;

		/// <summary>ISwReservedBit.BitOffset の実装</summary>
		public int BitOffset { get; set; }

		/// <summary>ISwReservedBit.EnableValue の実装</summary>
		public int EnableValue { get; set; }


		/// <summary>ICloneable.Clone() の実装</summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
    // cSpell:enable
}
