/*
 * Builds the corrected EV byte buffer for this NY3 variant from a copy of the view file's EV data.
 * Registers 0x2104..0x2117 keep their low bits and have their high bits set or cleared from flags
 * in bytes 0xE0..0xF8 and from the chip revision. Most tests read the unmodified view buffer. The
 * revision C step at the end reads 0xEB from the copy, which no earlier step writes, so it sees
 * the source byte. Bytes outside these registers pass through unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 主版本号为CC时的修正逻辑
	/// </summary>
	internal class NY3CBEvModify : absEvModify
	{
		/// <summary>
		/// NY3CBEvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY3CBEvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY3Bin档案对象
		/// </summary>
		private NY3BViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY3BViewBinFile;
			}
		}

		internal override void Execute()
		{
			this.EvBuffer = new ByteBuffer( this.ViewBinFile.EvBuffer );

			#region 修正EV程序档[0x2000 ~ 0x2007]
			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				this.EvBuffer[0x2104] = this.ViewBinFile.EvBuffer[0x2104];
				this.EvBuffer[0x2104] &= 0x1F;
				// The three branches give two outcomes: the high bits stay clear only when bits 3
				// and 7 of 0xE3 are both 1, and 0xE0 is added otherwise.
				if ( ( this.ViewBinFile.EvBuffer[0xE3] & 8 ) == 0 )
					this.EvBuffer[0x2104] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0xE3] & 0x80 ) == 0x80 )
					this.EvBuffer[0x2104] &= 0x1F;
				else
					this.EvBuffer[0x2104] |= 0xE0;

				this.EvBuffer[0x2105] = this.ViewBinFile.EvBuffer[0x2105];
				this.EvBuffer[0x2105] &= 0x1F;
				// Same pattern using bit 3 of 0xE5 and bit 5 of 0xE6: the high bits stay clear
				// only when both are set.
				if ( ( this.ViewBinFile.EvBuffer[0xE5] & 8 ) == 0 )
					this.EvBuffer[0x2105] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0xE6] & 0x20 ) == 0x20 )
					this.EvBuffer[0x2105] &= 0x1F;
				else
					this.EvBuffer[0x2105] |= 0xE0;

				this.EvBuffer[0x2106] = this.ViewBinFile.EvBuffer[0x2106];
				this.EvBuffer[0x2106] &= 127;
				if ( ( this.ViewBinFile.EvBuffer[0xE3] & 8 ) == 8 )
					this.EvBuffer[0x2106] |= 0x80;

				this.EvBuffer[0x2107] = this.ViewBinFile.EvBuffer[0x2107];
				this.EvBuffer[0x2107] &= 0x1F;
				// The high bits stay clear only when bit 7 of 0xE5 and bit 6 of 0xE6 are both set.
				if ( ( this.ViewBinFile.EvBuffer[0xE5] & 0x80 ) == 0 )
					this.EvBuffer[0x2107] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0xE6] & 0x40 ) == 0x40 )
					this.EvBuffer[0x2107] &= 0x1F;
				else
					this.EvBuffer[0x2107] |= 0xE0;

				this.EvBuffer[0x2108] = this.ViewBinFile.EvBuffer[0x2108];
				this.EvBuffer[0x2108] &= 0x1F;
				this.EvBuffer[0x2108] |= 0xE0;

				this.EvBuffer[0x2109] = this.ViewBinFile.EvBuffer[0x2109];
				this.EvBuffer[0x2109] &= 0x1F;
				// Bits 5 and 6 follow bits 3 and 7 of 0xE5, and bit 7 is set unconditionally.
				if ( ( this.ViewBinFile.EvBuffer[0xE5] & 8 ) == 8 )
					this.EvBuffer[0x2109] |= 0x20;
				if ( ( this.ViewBinFile.EvBuffer[0xE5] & 0x80 ) == 0x80 )
					this.EvBuffer[0x2109] |= 0x40;
				this.EvBuffer[0x2109] |= 0x80;
			}
			this.EvBuffer[0x210A] = this.ViewBinFile.EvBuffer[0x210A];
			this.EvBuffer[0x210A] &= 0x1F;
			// Bit 5 mirrors bit 4 of 0xE0 and bit 7 is forced on; bit 6 stays clear after the
			// mask.
			if ( ( this.ViewBinFile.EvBuffer[0xE0] >> 4 & 1 ) == 1 )
				this.EvBuffer[0x210A] |= 0x20;
			this.EvBuffer[0x210A] |= 0x80;

			this.EvBuffer[0x210B] = this.ViewBinFile.EvBuffer[0x210B];
			this.EvBuffer[0x210B] &= 0x1F;
			// Bit 0 of 0xE0 chooses all three high bits (0xE0) or only bits 5 and 6 (0x60).
			this.EvBuffer[0x210B] |= ( byte )( ( this.ViewBinFile.EvBuffer[0xE0] & 1 ) == 1 ? 0xE0 : 0x60 );

			this.EvBuffer[0x210C] = this.ViewBinFile.EvBuffer[0x210C];
			this.EvBuffer[0x210C] &= 0x1F;
			// Bit 3 of 0xE0 is moved into bit 5 of 0x210C.
			this.EvBuffer[0x210C] |= ( byte )( ( ( this.ViewBinFile.EvBuffer[0xE0] >> 3 & 1 ) ) << 5 );

			// Bit 7 is set for revision B or later. On earlier revisions it is set only when bit 3
			// of 0xE3 and bits 3 and 7 of 0xE5 are all 1.
			if ( ( int )this.Revision >= ( int )ChipRevision.B
				|| new List<System.Tuple<byte, byte>>() { System.Tuple.Create( ( byte )0xE3, ( byte )3 ), System.Tuple.Create( ( byte )0xE5, ( byte )3 ), System.Tuple.Create( ( byte )0xE5, ( byte )7 ) }
				.All( tuple => ( ViewBinFile.EvBuffer[ tuple.Item1 ] >> tuple.Item2 & 1 ) == 1 ) )
				EvBuffer[ 0x210C ] |= 128;
			// Bit 6 needs bit 3 of 0xE2 set and none of bit 2 of 0xE3, bit 2 of 0xE5 or bit 6 of
			// 0xE5 set.
			if ( ( this.ViewBinFile.EvBuffer[0xE2] >> 3 & 0x01 ) != 0 )
				if ( new List<System.Tuple<byte, byte>>() { System.Tuple.Create( ( byte )0xE3, ( byte )2 ), System.Tuple.Create( ( byte )0xE5, ( byte )2 ), System.Tuple.Create( ( byte )0xE5, ( byte )6 ) }
						.All( tuple => ( ViewBinFile.EvBuffer[ tuple.Item1 ] >> tuple.Item2 & 1 ) != 1 ) )
					EvBuffer[ 0x210C ] |= 64;

			this.EvBuffer[0x210D] = this.ViewBinFile.EvBuffer[0x210D];
			this.EvBuffer[0x210D] &= 0x1F;
			// Revision A adds the high bits only when bit 7 of 0xE3 is 0; other revisions always
			// add them.
			if ( this.Revision == ChipRevision.A )
			{
				if ( ( this.ViewBinFile.EvBuffer[0xE3] & 0x80 ) == 0 )
					this.EvBuffer[0x210D] |= 0xE0;
			}
			else
				this.EvBuffer[0x210D] |= 0xE0;

			this.EvBuffer[0x2111] = this.ViewBinFile.EvBuffer[0x2111];
			this.EvBuffer[0x2111] &= 0x3F;

			this.EvBuffer[0x2112] = this.ViewBinFile.EvBuffer[0x2112];
			this.EvBuffer[0x2112] &= 0x1F;
			this.EvBuffer[0x2112] |= 0x80;

			this.EvBuffer[0x2113] = this.ViewBinFile.EvBuffer[0x2113];
			this.EvBuffer[0x2113] &= 0x1F;
			if ( ( int )this.Revision >= ( int )ChipRevision.B )
				this.EvBuffer[0x2113] |= 0x40;

			this.EvBuffer[0x2114] = this.ViewBinFile.EvBuffer[0x2114];
			this.EvBuffer[0x2114] &= 0x9F;

			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				this.EvBuffer[0x2116] = this.ViewBinFile.EvBuffer[0x2116];
				this.EvBuffer[0x2116] &= 0x1F;
				this.EvBuffer[0x2116] |= 0xC0;

				this.EvBuffer[0x2117] = this.ViewBinFile.EvBuffer[0x2117];
				this.EvBuffer[0x2117] &= 0x9F;

				// Bit 6 of 0x2117 follows bit 0 of 0xF8, and bit 5 ends up clear.
				if ( ( this.ViewBinFile.EvBuffer[0xF8] & 1 ) == 1 )
					this.EvBuffer[0x2117] |= 0x40;

				this.EvBuffer[0x2117] &= 0xDF;
			}

			// For revision C and later, bit 7 of 0x2117, kept from the source by the 0x9F mask, is
			// replaced by bit 6 of 0xEB.
			if ( ( int )this.Revision >= ( int )ChipRevision.C )
			{
				this.EvBuffer[0x2117] = this.EvBuffer[0x2117];
				if ( ( this.EvBuffer[ 0xEB ] & 0x40 ) != 0x40 )	//Dummy4 Bit6 == 0, ISDIG Bypass
					EvBuffer[ 0x2117 ] = ( byte )( this.EvBuffer[ 0x2117 ] & ~( ( byte )0x80 ) );
				else   //Dummy4 Bit6 == 1, ISDIG Real 數位IS
					EvBuffer[ 0x2117 ] = ( byte )( this.EvBuffer[ 0x2117 ] | 0x80 );
			}
			#endregion
		}
	}

}
