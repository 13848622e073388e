/*
 * Shows a target's instrument tempo as its own text followed by a converted tempo code in hex. A
 * value of 0x55 with text T gives "T (0xA)".
 */
using System;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class InternalMidiPlayTempo : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(Quaneno.Bin.Core.OptionItem.Ny2InstrumentTempo);
            if (result == null)
                return null;

            // The numeric value drives the conversion; GetText supplies the leading part of the
            // display.
            int v = result.GetValue();

            return new ChangeTextResult(String.Format("{0} (0x{1:X})", result.GetText(), ConvertFromMelodyTempo(v)), result);
        }
        /// <summary>
        /// Convert from Melody to MidiPlay tempo.
        /// </summary>
        internal static int ConvertFromMelodyTempo(int tempo)
        {
            // Maps 25 listed values, in ascending order, to codes 0x0 through 0x18. Any unlisted
            // value falls to the default 0x10, the same code that 0x75 yields, so the output
            // cannot tell the two apart.
            switch (tempo)
            {
                case 0x3B: return 0x0;
                case 0x3C: return 0x1;
                case 0x3F: return 0x2;
                case 0x41: return 0x3;
                case 0x43: return 0x4;
                case 0x45: return 0x5;
                case 0x48: return 0x6;
                case 0x4B: return 0x7;
                case 0x4E: return 0x8;
                case 0x52: return 0x9;
                case 0x55: return 0xA;
                case 0x59: return 0xB;
                case 0x5E: return 0xC;
                case 0x63: return 0xD;
                case 0x68: return 0xE;
                case 0x6E: return 0xF;
                case 0x75: return 0x10;
                case 0x7D: return 0x11;
                case 0x86: return 0x12;
                case 0x90: return 0x13;
                case 0x9C: return 0x14;
                case 0xAA: return 0x15;
                case 0xBC: return 0x16;
                case 0xD0: return 0x17;
                case 0xEA: return 0x18;
                default: return 0x10;
            }
        }
    }
}
