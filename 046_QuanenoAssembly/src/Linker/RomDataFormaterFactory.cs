/*
 * Builds the ROM data formatter for a mask ROM body and fills in its checksum switches, modifier
 * collection and high-bit scale checker. The family and the checker both come from
 * MaskRomManager's body for the given id. A body that is not a MicronMaskRomBase gets the unknown
 * formatter and no checker.
 */
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	internal class RomDataFormaterFactory
	{
		/// <summary>
		/// Besides building the formatter, this adds a ROM remapping step to the shared modifier
		/// collection for the listed TELTENIX-based bodies, so calling it twice for one modifier
		/// collection adds that step twice.
		/// </summary>
		public static IRomDataFormater Create(MaskRomId icbody, bool progChecksum, bool codeChecksum, RomDataModifierCollection modifier)
		{
			// The cast yields null for other body types, and CreateObject, CreateScaleChecker and
			// the remapping switch below all treat null as unknown.
			var icmask = MaskRomManager.GetBody(icbody) as MicronMaskRomBase;

			IRomDataFormater formater = CreateObject(icmask);

			formater.ProgramChecksum    = progChecksum;
			formater.CodeChecksum       = codeChecksum;
			formater.Modifier           = modifier;
			formater.ScaleChecker       = CreateScaleChecker(icmask);

			if (icmask != null)
			{
				switch (icmask.Id)
				{
					case MaskRomId.Z8L60125:
					case MaskRomId.Z8L60126:
					case MaskRomId.Z8L59627:
					case MaskRomId.Z8L59528:
					case MaskRomId.Z8L59529:
						// The remap step goes into the collection passed in, which is the same one
						// the formatter now holds in Modifier.
						modifier.Add(new NY8LP05A_RomRemappingModifier(icmask));
						break;
				}
			}

			return formater;
		}

		/// <summary>
		/// Families not listed here, including TELTENIX, NY8 and NY8N, get no checker.
		/// </summary>
		private static IRomHighBitScaleChecker CreateScaleChecker(IMicronMaskRom mask)
		{
			if (mask == null)
			{
				return null;
			}

			switch (mask.Family)
			{
				case ChipFamily.NY4:
				case ChipFamily.IxbeZo:
				case ChipFamily.IxbeZo_port:
				case ChipFamily.NY9T:
				case ChipFamily.NY9U_A:
				case ChipFamily.NY9U_B:
					// The checked range starts just past the reserved ROM area and runs to the ROM
					// size in words; for example, with ReservedRomEndAddress 0x1F it starts at
					// 0x20.
					return new EmptyHighBitChecker(10, 0, mask.ReservedRomEndAddress + 1, mask.RomSizeInWord);

				case ChipFamily.NY5:
				case ChipFamily.NY6:
					return new TwoWordScaleChecker(10, 8);

				case ChipFamily.VALRATRA:
					return new TwoWordScaleChecker(12, 16);

				default:
					return null;
			}
		}

		/// <summary>
		/// NY8, NY8N and both NY9U variants need the mask passed to their constructors, and both
		/// IxbeZo families share one formatter type.
		/// </summary>
		private static IRomDataFormater CreateObject(IMicronMaskRom mask)
		{
			if (mask == null)
			{
				return new UnknownRomDataFormater();
			}

			switch (mask.Family)
			{
				case ChipFamily.NY4: return new Ny4RomDataFormater();
				case ChipFamily.NY5: return new Ny5RomDataFormater();
				case ChipFamily.IxbeZo: return new IxbeZoRomDataFormater();
				case ChipFamily.IxbeZo_port: return new IxbeZoRomDataFormater();
				case ChipFamily.NY6: return new Ny6RomDataFormater();
				case ChipFamily.VALRATRA: return new Ny7RomDataFormater();
				case ChipFamily.NY8: return new Ny8RomDataFormater(mask);
				case ChipFamily.NY8N: return new Ny8RomDataFormater(mask);
				case ChipFamily.TELTENIX: return new TelteNixRomDataFormater();
				case ChipFamily.NY9U_A: return new Ny9URomDataFormater(mask);
				case ChipFamily.NY9U_B: return new Ny9URomDataFormater(mask);
				case ChipFamily.NY9T: return new Ny9TRomDataFormater();

				default: return new UnknownRomDataFormater();
			}
		}
	}
}
