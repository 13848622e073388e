/*
 * Builds the corrected EV buffer for an IxbeZo bin file. Execute copies the view file's EV data
 * into a word buffer and edits that copy in place. On revision A it applies two byte values read
 * from a config file beside the assembly, and records them in a second config file. It then clears
 * one bit for mask ROM bodies with four pins. When the scale table option is disabled, it overlays
 * reserved block data at the address that option gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// IxbeZo修正旗标
	/// </summary>
	internal class IxbeZoEvModify : absEvModify
	{
		/// <summary>
		/// IxbeZoEvModify 的构造函数
		/// </summary>
		/// <param name="binFile">要修正EV程式档案的对象</param>
		public IxbeZoEvModify(IBinFile binFile)
			: base(binFile)
		{
		}

		/// <summary>
		/// 要修正的IxbeZoBinFile对象
		/// </summary>
		private IxbeZoViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as IxbeZoViewBinFile;
			}
		}

		/// <summary>
		///设定修正逻辑
		/// </summary>
		internal override void Execute()
		{
			this.EvBuffer = new WordBuffer(this.ViewBinFile.EvBuffer);
			// FCI OTP要EV運算完再寫入
			if( this.Revision == ChipRevision.A )
			{
				// Both config paths sit in the directory of the assembly that holds this class,
				// taken from its CodeBase URI converted to a local path.
				string configPath = Path.Combine( Path.GetDirectoryName( 
					new Uri( System.Reflection.Assembly.GetAssembly( typeof( IxbeZoEvModify ) ).CodeBase ).LocalPath ),
					@"IxbeZo_Option.config" );
				string configPathSave = Path.Combine( Path.GetDirectoryName( 
					new Uri( System.Reflection.Assembly.GetAssembly( typeof( IxbeZoEvModify ) ).CodeBase ).LocalPath ),
					@"IxbeZo_Option_Save.config" );
				// A missing config file yields an empty array, which fails the length check below,
				// so nothing is changed or saved.
				var configTXT = File.Exists( configPath ) ? File.ReadAllLines( configPath ) : new string[]{};
				
				int init = 0, high = 0;
				// Both of the first two lines must parse and fall in 0..255, or the revision A
				// overrides and the save file are skipped. For example, init 16 and high 200 both
				// pass.
				if ( configTXT.Length > 1 
					&& StringUtils.TryParseInteger( configTXT[0], out init, 1024 )
					&& init >= 0x00 && init <= 0xFF
					&& StringUtils.TryParseInteger( configTXT[1], out high, 1024 )
					&& high >= 0x00 && high <= 0xFF 
					)
				{
					this.EvBuffer[ 0x9C ] = ( byte )init;
					this.EvBuffer[ 0xB8 ] |= 0x20;
					this.EvBuffer[ 0xB6 ] = ( byte )high;
					// Overwrites the save file with a timestamp and both values as two-digit hex,
					// so it holds only the last applied pair.
					File.WriteAllLines( configPathSave, new List<string>() 
						{ $"{System.DateTime.Now}", $"0x{init:X2}", $"0x{high:X2}" } );
				}
			}
			// The null-conditional chain makes this false when the body is not an IMicronMaskRom
			// or has no Pins, which leaves bit 5 of 0x60 untouched.
			if( ( MaskRomManager.GetBody( BinFile.Chip.ChipName ) as IMicronMaskRom )?.Pins?.Count == 4 )
				EvBuffer[ 0x60 ] &= 0xDF;
			Option<System.Tuple<SwitchType, int, int>> scaleTableInfo;
			// Only a Disabled switch triggers the overlay; Item2 is passed as the start address,
			// which SetScaleTable doubles.
			if( BinFile.TryGetOption(OptionItem.ScaleTableInformation, out scaleTableInfo) 
				&& scaleTableInfo.Value.Item1 == SwitchType.Disabled )
				SetScaleTable( scaleTableInfo.Value.Item2 );
		}

		/// <summary>
		///  设定ScaleTable
		/// </summary>
		/// <param name="startAddress">资料開始位置</param>
		private void SetScaleTable( int startAddress )
		{
			// When the lookup reports success (Item1 true), bytes are written from index
			// startAddress * 2 onward; start 0x100 with 4 bytes fills 0x200..0x203.
			var dataInfo = BinFiles.GetTestCodeData( "ixbezo_reserved_block" );
			if( dataInfo.Item1 )
				for( int i = 0; i < dataInfo.Item2.Length; i++ )
					EvBuffer[ startAddress * 2 + i ] = dataInfo.Item2[ i ];
		}
	}
}
