/*
 * Maps section types to their numeric section codes and back. Codes 0 to 14 cover UserDefined,
 * Cvr, Record, VoiceTag, LedStrip and the reserved slots, and 252 to 254 cover Action, Midi and
 * Audio. The two switches mirror each other, so any listed type survives a round trip through both
 * methods. A type without a code gives -1, and an unlisted number gives UnKnow.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Utils
{
	public class SectionUtility
	{
		/// <summary>
		/// Example: Midi returns 253 and QCodeReserved9 returns 9; no type maps to 15 through 251.
		/// </summary>
		public static int ConvertSectionType(SectionType type)
		{
			switch (type)
			{
				case SectionType.UserDefined:
					return 0;
				case SectionType.Cvr:
					return 1;
				case SectionType.Record:
					return 2;
				case SectionType.VoiceTag:
					return 3;
				case SectionType.LedStrip:
					return 4;
				case SectionType.QCodeReserved5:
					return 5;
				case SectionType.QCodeReserved6:
					return 6;
				case SectionType.QCodeReserved7:
					return 7;
				case SectionType.QCodeReserved8:
					return 8;
				case SectionType.QCodeReserved9:
					return 9;
				case SectionType.QCodeReserved10:
					return 10;
				case SectionType.QCodeReserved11:
					return 11;
				case SectionType.QCodeReserved12:
					return 12;
				case SectionType.QCodeReserved13:
					return 13;
				case SectionType.QCodeReserved14:
					return 14;
				case SectionType.Action:
					return 252;
				case SectionType.Midi:
					return 253;
				case SectionType.Audio:
					return 254;
				// Types outside the table, UnKnow included, return -1.
				default:
					return -1;
			}
		}

		/// <summary>
		/// Example: 254 gives Audio, while 15 or -1 falls to UnKnow.
		/// </summary>
		public static SectionType ConvertSectionType(int index)
		{
			switch (index)
			{
				case 0:
					return SectionType.UserDefined;
				case 1:
					return SectionType.Cvr;
				case 2:
					return SectionType.Record;
				case 3:
					return SectionType.VoiceTag;
				case 4:
					return SectionType.LedStrip;
				case 5:
					return SectionType.QCodeReserved5;
				case 6:
					return SectionType.QCodeReserved6;
				case 7:
					return SectionType.QCodeReserved7;
				case 8:
					return SectionType.QCodeReserved8;
				case 9:
					return SectionType.QCodeReserved9;
				case 10:
					return SectionType.QCodeReserved10;
				case 11:
					return SectionType.QCodeReserved11;
				case 12:
					return SectionType.QCodeReserved12;
				case 13:
					return SectionType.QCodeReserved13;
				case 14:
					return SectionType.QCodeReserved14;
				case 252:
					return SectionType.Action;
				case 253:
					return SectionType.Midi;
				case 254:
					return SectionType.Audio;
				default:
					return SectionType.UnKnow;
			}
		}
	}
}
