/*
 * Assembles the symbol adders a link uses into one MultiSymbolAdder. The segment adder and a
 * chip-family checksum adder are always added, and the cinit adder is added only when the context
 * asks for it.
 */
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.SymbolAdder;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	internal class SymbolAdderFactory
	{
		public static ISymbolAdder Create(MaskRomId icbody, LinkContext context)
		{
			var result = new MultiSymbolAdder();
			result.Add(new SegmentSymbolAdder());
			// An unknown body or an unlisted family still adds an entry here, in the form of a
			// NullSymbolAdder.
			result.Add(CreateQCodeChecksum(icbody));

			// Generate_cinit is copied from the config in SelsaNo.Execute before this factory is
			// called.
			if (context.Generate_cinit)
			{
				result.Add(new CinitSymbolAdder());
			}

			return result;
		}

		private static ISymbolAdder CreateQCodeChecksum(MaskRomId icbody)
		{
			IMaskRom icmask = MaskRomManager.GetBody(icbody);

			if (icmask == null)
			{
				return new NullSymbolAdder();
			}

			switch (icmask.Family)
			{
				case ChipFamily.NY4: return new Ny4QCodeChecksumSymbolAdder();
				case ChipFamily.NY5: return new Ny5QCodeChecksumSymbolAdder();
				// IxbeZo, IxbeZo_port and NY6 reuse the VALRATRA checksum symbol adder; NY9U_A and
				// NY9U_B reuse the NY5 one.
				case ChipFamily.IxbeZo: return new Ny7QCodeChecksumSymbolAdder();
				case ChipFamily.IxbeZo_port: return new Ny7QCodeChecksumSymbolAdder();
				case ChipFamily.NY6: return new Ny7QCodeChecksumSymbolAdder();
				case ChipFamily.VALRATRA: return new Ny7QCodeChecksumSymbolAdder();
				case ChipFamily.NY8: return new Ny8QCodeChecksumSymbolAdder();
				case ChipFamily.NY8N: return new Ny8QCodeChecksumSymbolAdder();
				case ChipFamily.TELTENIX: return new Ny8LQCodeChecksumSymbolAdder();
				case ChipFamily.NY9T: return new Ny9TQCodeChecksumSymbolAdder();
				case ChipFamily.NY9U_A: return new Ny5QCodeChecksumSymbolAdder();
				case ChipFamily.NY9U_B: return new Ny5QCodeChecksumSymbolAdder();
				default: return new NullSymbolAdder();
			}
		}
	}
}
