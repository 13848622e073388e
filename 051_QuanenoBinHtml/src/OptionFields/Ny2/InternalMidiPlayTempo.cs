/*
 * Shows the MIDI play tempo as its text plus the tempo index from a fixed lookup table in hex, for
 * example "<text> (0x6)" for a tempo value of 72.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class InternalMidiPlayTempo : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult tempoR = target.GetOption(OptionItem.MidiPlayTempo);
            if (tempoR == null)
                return null;

            // The format {:X} has no width, so index 6 prints as "0x6", not "0x06".
            return new ChangeTextResult($"{tempoR.GetText()} (0x{ConvertFromMelodyTempo(tempoR.GetValue()):X})", tempoR);
        }

        /// <summary>
        /// 將旋律引擎的「曲音樂速度」反轉換成設計手冊的「音樂速度」。
        /// </summary>
        internal static int ConvertFromMelodyTempo(int tempo)
        {
            // Maps each listed tempo value to an index from 0x00 to 0x18, in ascending order.
            // Matches must be exact: a value such as 70 falls to the default.
            switch (tempo)
            {
                case 59:
                    return 0x00;
                case 60:
                    return 0x01;
                case 63:
                    return 0x02;
                case 65:
                    return 0x03;
                case 67:
                    return 0x04;
                case 69:
                    return 0x05;
                case 72:
                    return 0x06;
                case 75:
                    return 0x07;
                case 78:
                    return 0x08;
                case 82:
                    return 0x09;
                case 85:
                    return 0x0A;
                case 89:
                    return 0x0B;
                case 94:
                    return 0x0C;
                case 99:
                    return 0x0D;
                case 104:
                    return 0x0E;
                case 110:
                    return 0x0F;
                case 117:
                    return 0x10;
                case 125:
                    return 0x11;
                case 134:
                    return 0x12;
                case 144:
                    return 0x13;
                case 156:
                    return 0x14;
                case 170:
                    return 0x15;
                case 188:
                    return 0x16;
                case 208:
                    return 0x17;
                case 234:
                    return 0x18;
                default:
                    // Any tempo that is not listed maps to 0x10, the same index as tempo 117.
                    return 0x10;
            }
        }
    }
}
