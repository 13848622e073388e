/*
 * Produces the corrected EV byte buffer for this NY3 variant from a copy of the view file's EV
 * data. It rewrites register bytes from 0x2100 upward, the fixed header at 0x2000, one flag byte
 * per data block and every byte from 0x2400 to the end. Most registers keep their low bits from
 * the source and get fixed high bits, and some bits depend on the chip revision. A gain index is
 * derived from frequency digits at 0x2201..0x2202 and one of two lookup tables. Every byte value
 * tested or copied is read from the view file's unmodified buffer, so earlier writes never feed
 * later decisions.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 主版本号为AC时的修正逻辑
	/// </summary>
	internal class NY3ACEvModify : absEvModify
	{
		/// <summary>
		/// NY3ACEvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public NY3ACEvModify( IBinFile binFile )
			: base( binFile )
		{
		}

		/// <summary>
		/// NY3Bin档案对象
		/// </summary>
		internal NY3BViewBinFile ViewBinFile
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
			// Revision B and later only: bytes 0x2104..0x2109 keep their low five bits (0x2106
			// keeps seven) and receive fixed high bits.
			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				this.EvBuffer[0x2104] = this.ViewBinFile.EvBuffer[0x2104];
				this.EvBuffer[0x2104] &= 0x1F;
				this.EvBuffer[0x2104] |= 0xE0;
				this.EvBuffer[0x2105] = this.ViewBinFile.EvBuffer[0x2105];
				this.EvBuffer[0x2105] &= 0x1F;
				this.EvBuffer[0x2105] |= 0xE0;

				this.EvBuffer[0x2106] = this.ViewBinFile.EvBuffer[0x2106];
				this.EvBuffer[0x2106] &= 127;
				this.EvBuffer[0x2106] |= 0x80;

				this.EvBuffer[0x2107] = this.ViewBinFile.EvBuffer[0x2107];
				this.EvBuffer[0x2107] &= 31;
				this.EvBuffer[0x2107] |= 0xE0;
				this.EvBuffer[0x2108] = this.ViewBinFile.EvBuffer[0x2108];
				this.EvBuffer[0x2108] &= 31;
				this.EvBuffer[0x2108] |= 0xE0;
				this.EvBuffer[0x2109] = this.ViewBinFile.EvBuffer[0x2109];
				this.EvBuffer[0x2109] &= 0x1F;
				this.EvBuffer[0x2109] |= 32;
				this.EvBuffer[0x2109] |= 64;
				this.EvBuffer[0x2109] |= 128;
			}
			this.EvBuffer[0x210A] = this.ViewBinFile.EvBuffer[0x210A];
			this.EvBuffer[0x210A] &= 0x1F;
			this.EvBuffer[0x210A] |= 0x00;
			this.EvBuffer[0x210A] |= 32;
			this.EvBuffer[0x210B] = this.ViewBinFile.EvBuffer[0x210B];
			this.EvBuffer[0x210B] &= 0x1F;
			this.EvBuffer[0x210B] |= 0x60;
			this.EvBuffer[0x210C] = this.ViewBinFile.EvBuffer[0x210C];
			this.EvBuffer[0x210C] &= 0x9F;
			this.EvBuffer[0x210C] |= 32;

			// Bit 6 of 0x210C is set only when bit 4 of 0x2103 and bit 0 of 0x2100 are both 1; bit
			// 7 is set regardless.
			if ( ( ( this.ViewBinFile.EvBuffer[0x2103] >> 4 ) & 0x01 ) == 0x01 &&
				( this.ViewBinFile.EvBuffer[0x2100] & 0x01 ) == 0x01 )
				this.EvBuffer[0x210C] |= 64;

			this.EvBuffer[0x210C] |= 0x80;

			this.EvBuffer[0x210D] = this.ViewBinFile.EvBuffer[0x210D];
			this.EvBuffer[0x210D] &= 0x1F;
			this.EvBuffer[0x210D] |= 0xE0;


			int gain = 0;
			List<int> freq = new List<int>();

			// Splits 0x2201 and 0x2202 into four decimal digits, high nibble first; bytes 0x04 and
			// 0x57 give 0, 4, 5, 7.
			for ( int i = 0x2201; i <= 0x2202; i++ )
			{
				freq.Add( ( this.ViewBinFile.EvBuffer[i] >> 4 ) & 0x0F );
				freq.Add( this.ViewBinFile.EvBuffer[i] & 0x0F );
			}

			// Rounds the third digit up when the fourth exceeds 4, so 0, 4, 5, 7 becomes 0, 4, 6.
			if ( freq[3] > 4 )
				freq[2]++;

			// Weights the first three digits by 10000, 1000 and 100; digits 0, 4, 6 give romFreq
			// 4600, which the first table maps to gain 1.
			int placeValue = 10000;
			int romFreq = 0;
			for ( int i = 0; i < 3; i++ )
			{
				romFreq = romFreq + ( freq[i] * placeValue );
				placeValue = placeValue / 10;
			}

			Dictionary<int, byte> gainIdList;

			// NewPlaySpeed selects which frequency-to-gain table applies; the two tables differ in
			// range and step.
			if ( this.ViewBinFile.NewPlaySpeed == false )
			{
				gainIdList = new Dictionary<int, byte>()
				{
					{ 4500, 0 }, { 4600, 1 }, { 4800, 2 }, { 5000, 3 }, { 5100, 4 }, { 5300, 5 },
					{ 5500, 6 }, { 5800, 7 }, { 6000, 8 }, { 6300, 9 }, { 6500, 10}, { 6900, 11},
					{ 7200, 12}, { 7600, 13}, { 8000, 14}, { 8500, 15}, { 9000, 16}, { 9600, 17},
					{ 10300, 18}, { 11100, 19}, { 12000, 20}, { 13100, 21}, { 14400, 22}, { 16000, 23},
					{ 18000, 24}, { 20600, 25}, { 24000, 26}, { 28800, 27}
				};
			}
			else
			{
				gainIdList = new Dictionary<int, byte>()
				{
					{ 3800, 0 }, { 3900, 1 }, { 4000, 2 }, { 4100, 3 }, { 4300, 4 }, { 4400, 5 }, { 4600, 6},
					{ 4800, 7 }, { 5000, 8 }, { 5200, 9 }, { 5500, 10}, { 5700, 11}, { 6000, 12}, { 6300, 13},
					{ 6700, 14}, { 7100, 15}, { 7500, 16}, { 8000, 17}, { 8600, 18}, { 9200, 19}, { 10000, 20},
					{ 10900, 21}, { 12000, 22}, { 13300, 23}, { 15000, 24}, { 17100, 25}, { 20000, 26}
				};
			}

			// A frequency missing from the table leaves gain at 0, the same value as the first
			// entry.
			if ( gainIdList.ContainsKey( romFreq ) )
				gain = gainIdList[ romFreq ];

			this.EvBuffer[0x210E] = this.ViewBinFile.EvBuffer[0x210E];
			this.EvBuffer[0x210E] &= 0xE0;
			// The largest index, 27, fits the five low bits that the 0xE0 mask cleared.
			this.EvBuffer[0x210E] |= ( byte )gain;

			this.EvBuffer[0x2111] = this.ViewBinFile.EvBuffer[0x2111];
			this.EvBuffer[0x2111] &= 0x3F;

			this.EvBuffer[0x2112] = ViewBinFile.EvBuffer[ 0x2112 ];
			this.EvBuffer[ 0x2112 ] &= ( byte )0x1F;
			EvBuffer[0x2112] |= 0x80;

			this.EvBuffer[0x2113] = this.ViewBinFile.EvBuffer[0x2113];
			this.EvBuffer[0x2113] &= 0x1F;

			// Bit 6 is set for revisions at or above B, except E.
			if ( ( int )this.Revision >= ( int )ChipRevision.B &&
				this.Revision != ChipRevision.E )
				this.EvBuffer[0x2113] |= 0x40;

			this.EvBuffer[0x2114] = this.ViewBinFile.EvBuffer[0x2114];
			this.EvBuffer[0x2114] &= 0x9F;

			if ( ( int )this.Revision >= ( int )ChipRevision.B )
			{
				this.EvBuffer[0x2116] = this.ViewBinFile.EvBuffer[0x2116];
				this.EvBuffer[0x2116] &= 0x3F;

				this.EvBuffer[0x2117] = this.ViewBinFile.EvBuffer[0x2117];
				this.EvBuffer[0x2117] &= 0x9F;
				this.EvBuffer[0x2117] |= 64;
			}

			// Counts the leading 8-byte blocks from offset 0, stopping at the first block that is
			// all 0xFF, capped at 256 blocks.
			int blockCount = 0;
			for ( int i = 0; i < 0x100; i++ )
			{
				bool foundNotEmpty = false;

				for ( int j = 0; j < 8; j++ )
				{
					if ( this.ViewBinFile.EvBuffer[j + i * 8] != 0xFF )
					{
						foundNotEmpty = true;
						break;
					}
				}

				if ( !foundNotEmpty )
					break;

				blockCount++;
			}

			// tempType is bit 4 of 0x2103 as 0 or 1; it picks the byte-5 pattern for each block
			// and the bits of 0x2102 below.
			byte tempType = ( byte )( ( this.ViewBinFile.EvBuffer[0x2103] & 0x10 ) >> 4 );
			for ( int i = 0; i < blockCount; i++ )
			{
				byte blockByte5 = this.ViewBinFile.EvBuffer[5 + i * 8];

				// Type 0 sets bits 1 and 2 of each block's byte 5; type 1 clears bit 2 and sets
				// bit 1.
				if ( tempType == 0 )
					blockByte5 = ( byte )( blockByte5 | 0x06 );
				else
					blockByte5 = ( byte )( ( blockByte5 & 0xFB ) | 0x02 );

				this.EvBuffer[5 + i * 8] = blockByte5;
			}


			// Fixed values go into 0x2000..0x2007, and 0x2008..0x20FF are then filled with 0xFF,
			// replacing whatever the source held.
			this.EvBuffer[0x2000] = 0x78;
			this.EvBuffer[0x2001] = 0xA8;
			this.EvBuffer[0x2002] = 0x30;
			this.EvBuffer[0x2003] = 0xE0;
			this.EvBuffer[0x2004] = 0x18;
			this.EvBuffer[0x2005] = 0x08;
			this.EvBuffer[0x2006] = 0x50;
			this.EvBuffer[0x2007] = 0x00;

			for ( int i = 0x2008; i <= 0x20FF; i++ )
				this.EvBuffer[i] = ( byte )0xFF;

			this.EvBuffer[0x2102] = this.ViewBinFile.EvBuffer[0x2102];
			// Type 0 clears bit 5 and sets bit 4 of 0x2102; type 1 does the reverse.
			if ( tempType == 0 )
			{
				this.EvBuffer[0x2102] &= 0xDF;
				this.EvBuffer[0x2102] |= 0x10;
			}
			else
			{
				this.EvBuffer[0x2102] |= 0x20;
				this.EvBuffer[0x2102] &= 0xEF;
			}

			// Swaps the nibbles of every byte from 0x2400 to the end, first turning a nibble of 7
			// into 0xF; 0x73 becomes 0x3F and 0x27 becomes 0xF2.
			for ( int i = 0x2400; i < this.EvBuffer.Length; i++ )
			{
				byte highNibble = ( byte )( this.ViewBinFile.EvBuffer[i] & 0xF0 );
				byte lowNibble = ( byte )( this.ViewBinFile.EvBuffer[i] & 0x0F );

				if ( highNibble == 0x70 )
					highNibble = 0xF0;

				if ( lowNibble == 0x07 )
					lowNibble = 0x0F;

				this.EvBuffer[i] = ( byte )( ( lowNibble << 4 ) + ( highNibble >> 4 ) );
			}
			#endregion
		}
	}


}
