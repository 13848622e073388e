/*
 * Writes one word carrying part of a delta time: the DeltaTimeLow form puts bits 0 to 7 of the
 * time into the word, the DeltaTimeHigh form puts bits 8 to 11, shifted down to bits 4 to 7.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// Delta Time Event Datas. ( t0 - t3 tl thtln )
    /// </summary>
    internal class DeltaTimeEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly int _deltaTime;

        internal DeltaTimeEventData(int deltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _deltaTime = deltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int time = _deltaTime;
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0}", MidiEventConvertType), newLine: true);

            if (MidiEventConvertType == MidiEventConvertType.DeltaTimeLow)
            {
                // For a time of 0x3A7 this ORs 0xA7 into the type value.
                codes[0] = (ushort)(type | (time & 0xff));
            }

            if (MidiEventConvertType == MidiEventConvertType.DeltaTimeHigh)
            {
                // Bits 8 to 11 are shifted right by four, so 0x3A7 gives 0x30. For any other
                // convert type the word stays 0 and that zero is printed.
                codes[0] = (ushort)(type | ((time & 0xf00) >> 4));
            }

            writer.PrintCode(codes);
        }
    }
}
