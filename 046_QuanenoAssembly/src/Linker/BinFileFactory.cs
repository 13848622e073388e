/*
 * Picks the chip-family-specific binary file object for the configured body and builds it from the
 * bin file info plus the assembler name and version held in the config. The family comes from
 * MaskRomManager's body for config.Icbody, and each listed family maps to one concrete type, with
 * NY8 and NY8N sharing NY8BinFile.
 */
using System;
using System.Reflection;

using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	internal class BinFileFactory
	{
		public static MicronsBinFile CreateBinfile(BinFileInfo binfileinfo, LinkerConfig config)
		{
			// The assembler name travels as an AssemblyProductAttribute and the version as a RIFF
			// file version; these same two objects go to whichever constructor the switch picks.
			var product       = new AssemblyProductAttribute(config.NYASM_Name);
			var quanenoRiffFileVersion = new QuanenoRiffFileInfo.QuanenoRiffFileVersion(config.NYASM_Version);

			switch (MaskRomManager.GetBody(config.Icbody).Family)
			{
				case ChipFamily.NY4: return new NY4BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.IxbeZo: return new IxbeZoVirtualBinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY5: return new NY5BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.IxbeZo_port: return new IxbeZoBinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY6: return new NY6BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.VALRATRA: return new NY7BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY8: return new NY8BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY8N: return new NY8BinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.TELTENIX: return new NY8LABinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY9T: return new NY9TBinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY9U_A: return new NY9UABinFile(binfileinfo, product, quanenoRiffFileVersion);
				case ChipFamily.NY9U_B: return new NY9UBBinFile(binfileinfo, product, quanenoRiffFileVersion);
				// Any family not listed above throws here rather than falling back to a generic
				// bin file.
				default: throw new ArgumentOutOfRangeException();
			}
		}
	}
}
