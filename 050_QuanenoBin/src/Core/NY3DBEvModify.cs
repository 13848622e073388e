/*
 * Builds the corrected EV byte buffer for this NY3 variant from a copy of the view file's EV data.
 * Its flag bytes sit at 0x200..0x206, 0x218 and 0x219. The high bits of registers 0x2104..0x2117
 * are rewritten from those flags and the chip revision. When bit 5 of 0x200 is clear, bytes
 * 0x20C..0x211 are then normalised. The last two steps read the copy rather than the source, but
 * nothing earlier writes 0x200, 0x219 or 0x20C..0x211, so they still see source values.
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
	/// 主版本号为DC時的修正逻辑
	/// </summary>
	internal class NY3DBEvModify : absEvModify
	{
		/// <summary>
		/// NY3DBEvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY3DBEvModify( IBinFile binFile )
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
			#region 修正 0x2000 ~ 0x2007参数
			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				this.EvBuffer[0x2104] = this.ViewBinFile.EvBuffer[0x2104];
				this.EvBuffer[0x2104] &= 0x1F;

				// The high bits stay clear only when bits 3 and 7 of 0x203 are both set; 0xE0 is
				// added otherwise.
				if ( ( this.ViewBinFile.EvBuffer[0x203] & 8 ) == 0 )
					this.EvBuffer[0x2104] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0x203] & 0x80 ) != 0x80 )
					this.EvBuffer[0x2104] |= 0xE0;
				else
					this.EvBuffer[0x2104] &= 0x1F;

				this.EvBuffer[0x2105] = this.ViewBinFile.EvBuffer[0x2105];
				this.EvBuffer[0x2105] &= 0x1F;

				// The high bits stay clear only when bit 3 of 0x205 and bit 5 of 0x206 are both
				// set.
				if ( ( this.ViewBinFile.EvBuffer[0x205] & 8 ) == 0 )
					this.EvBuffer[0x2105] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0x206] & 0x20 ) == 0x20 )
					this.EvBuffer[0x2105] &= 0x1F;
				else
					this.EvBuffer[0x2105] |= 0xE0;

				this.EvBuffer[0x2106] = this.ViewBinFile.EvBuffer[0x2106];
				// The 0x1F mask clears bits 5 and 6 along with bit 7; bit 7 then follows bit 3 of
				// 0x203.
				this.EvBuffer[0x2106] &= 0x1F;

				if ( ( this.ViewBinFile.EvBuffer[0x203] & 8 ) == 8 )
					this.EvBuffer[0x2106] |= 0x80;

				this.EvBuffer[0x2107] = this.ViewBinFile.EvBuffer[0x2107];
				this.EvBuffer[0x2107] &= 0x1F;

				// The high bits stay clear only when bit 7 of 0x205 and bit 6 of 0x206 are both
				// set.
				if ( ( this.ViewBinFile.EvBuffer[0x205] & 0x80 ) == 0 )
					this.EvBuffer[0x2107] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0x206] & 0x40 ) == 0x40 )
					this.EvBuffer[0x2107] &= 0x1F;
				else
					this.EvBuffer[0x2107] |= 0xE0;

				this.EvBuffer[0x2108] = this.ViewBinFile.EvBuffer[0x2108];
				this.EvBuffer[0x2108] &= 0x1F;

				// The high bits stay clear only when bits 3 and 7 of 0x206 are both set.
				if ( ( this.ViewBinFile.EvBuffer[0x206] & 8 ) == 0 )
					this.EvBuffer[0x2108] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0x206] & 0x80 ) == 0x80 )
					this.EvBuffer[0x2108] &= 0x1F;
				else
					this.EvBuffer[0x2108] |= 0xE0;

				// With no mask, the source high bits are kept and can only gain bits, from bits 3
				// and 7 of 0x205 and bit 3 of 0x206.
				this.EvBuffer[0x2109] = this.ViewBinFile.EvBuffer[0x2109];
				if ( ( this.ViewBinFile.EvBuffer[0x205] & 8 ) == 8 )
					this.EvBuffer[0x2109] |= 0x20;

				if ( ( this.ViewBinFile.EvBuffer[0x205] & 0x80 ) == 0x80 )
					this.EvBuffer[0x2109] |= 0x40;

				if ( ( this.ViewBinFile.EvBuffer[0x206] & 8 ) == 8 )
					this.EvBuffer[0x2109] |= 0x80;

			}

			this.EvBuffer[0x210A] = this.ViewBinFile.EvBuffer[0x210A];
			this.EvBuffer[0x210A] &= 0x1F;

			// Bits 6 and 7 are always set, and bit 5 follows bit 4 of 0x200.
			this.EvBuffer[0x210A] |= 0xC0;
			if ( ( this.ViewBinFile.EvBuffer[0x200] >> 4 & 1 ) == 1 )
				this.EvBuffer[0x210A] |= 0x20;


			this.EvBuffer[0x210B] = this.ViewBinFile.EvBuffer[0x210B];
			this.EvBuffer[0x210B] &= 0x1F;
			// Bit 0 of 0x200 selects 0xE0 or 0x60 as the high bits of 0x210B, and bit 3 of 0x200
			// is moved into bit 5 of 0x210C.
			this.EvBuffer[0x210B] |= ( byte )( ( this.ViewBinFile.EvBuffer[0x200] & 1 ) == 0 ? 0x60 : 0xE0 );
			this.EvBuffer[0x210C] = this.ViewBinFile.EvBuffer[0x210C];
			this.EvBuffer[0x210C] &= 0x1F;
			this.EvBuffer[0x210C] |= ( byte )( ( ( this.ViewBinFile.EvBuffer[0x200] >> 3 & 1 ) ) << 5 );

			// Since && binds tighter than ||, bit 7 is set in two cases. The first is revision B
			// or later with bit 3 of 0x204 set. The second, on any revision, is bit 3 set in
			// 0x203, 0x204, 0x205 and 0x206 together with bit 7 of 0x205.
			if ( ( int )this.Revision >= ( int )ChipRevision.B
				&& new List<System.Tuple<int, byte>>() { System.Tuple.Create( 0x204, ( byte )3 ) }
				.All( tuple => ( ViewBinFile.EvBuffer[ tuple.Item1 ] >> tuple.Item2 & 1 ) == 1 )
				|| new List<System.Tuple<int, byte>>() { System.Tuple.Create( 0x203, ( byte )3 ), System.Tuple.Create( 0x204, ( byte )3 ), System.Tuple.Create( 0x205, ( byte )3 ), System.Tuple.Create( 0x205, ( byte )7 ), System.Tuple.Create( 0x206, ( byte )3 ) }
				.All( tuple => ( ViewBinFile.EvBuffer[ tuple.Item1 ] >> tuple.Item2 & 1 ) == 1 ) )
				EvBuffer[ 0x210C ] |= 128;

			// Bit 6 needs bit 3 of 0x202 set, with bit 2 clear in each of 0x203..0x206 and bit 6
			// of 0x205 clear.
			if ( ( this.ViewBinFile.EvBuffer[0x202] >> 3 & 0x01 ) != 0 )
				if ( new List<System.Tuple<int, byte>>() { System.Tuple.Create( 0x203, ( byte )2 ), System.Tuple.Create( 0x204, ( byte )2 ), System.Tuple.Create( 0x205, ( byte )2 ), System.Tuple.Create( 0x205, ( byte )6 ), System.Tuple.Create( 0x206, ( byte )2 ) }
						.All( tuple => ( ViewBinFile.EvBuffer[ tuple.Item1 ] >> tuple.Item2 & 1 ) != 1 ) )
					EvBuffer[ 0x210C ] |= 64;

			this.EvBuffer[0x210D] = this.ViewBinFile.EvBuffer[0x210D];
			this.EvBuffer[0x210D] &= 0x1F;

			// From revision B the high bits stay clear only when bits 7 and 6 of 0x204 are both
			// set. Earlier revisions add them only when bit 7 of 0x203 is 0.
			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				if ( ( this.ViewBinFile.EvBuffer[0x204] & 0x80 ) == 0 )
					this.EvBuffer[0x210D] |= 0xE0;
				else if ( ( this.ViewBinFile.EvBuffer[0x204] & 0x40 ) == 0x40 )
					this.EvBuffer[0x210D] &= 0x1F;
				else
					this.EvBuffer[0x210D] |= 0xE0;
			}
			else
			{
				if ( ( this.ViewBinFile.EvBuffer[0x203] & 0x80 ) == 0 )
					this.EvBuffer[0x210D] |= 0xE0;
			}


			this.EvBuffer[0x2111] = this.ViewBinFile.EvBuffer[0x2111];
			// Keeps only the five low bits, clearing bits 5 to 7.
			this.EvBuffer[0x2111] &= 0x1F;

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
				this.EvBuffer[0x2116] &= 0x3F;
				this.EvBuffer[0x2116] |= 0xC0;

				this.EvBuffer[0x2117] = this.ViewBinFile.EvBuffer[0x2117];
				this.EvBuffer[0x2117] &= 0x9F;
				// Bit 6 of 0x2117 follows bit 0 of 0x218.
				if ( ( this.ViewBinFile.EvBuffer[0x218] & 1 ) == 1 )
					this.EvBuffer[0x2117] |= 0x40;

				this.EvBuffer[0x2117] &= 0xDF;
			}

			// For revision C and later, bit 7 of 0x2117 follows bit 7 of 0x219.
			if ( ( int )this.Revision >= ( int )ChipRevision.C )
			{
				if ( ( this.EvBuffer[ 0x219 ] & 0x80 ) != 0x80 )
					EvBuffer[ 0x2117 ] &= 0x7F;
				else
					EvBuffer[ 0x2117 ] |= 0x80;
			}
			// When bit 5 of 0x200 is 0, each byte in 0x20D..0x211 gets its low nibble copied into
			// its high nibble, so 0x3A becomes 0xAA.
			if ( ( this.EvBuffer[0x200] & 0x20 ) == 0 )
			{
				for ( int i = 0x20D; i <= 0x211; i++ )
				{
					byte value = ( byte )( this.EvBuffer[i] & 0x0F );
					value |= ( byte )( value << 4 );
					this.EvBuffer[i] = value;
				}

				// Bit 7 of 0x20C is replaced by a copy of bit 6, so 0x40 becomes 0xC0 and 0x80
				// becomes 0x00.
				this.EvBuffer[0x20C] &= 0x7F;
				this.EvBuffer[0x20C] |= ( byte )( ( this.EvBuffer[0x20C] & 64 ) == 0 ? 0x00 : 0x80 );
			}
			#endregion
		}
	}

}
