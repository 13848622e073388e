/*
 * Holds one MIDI tempo event and writes it out as a two-value tempo chip. The word form writes
 * 16-bit values after a separator and a readable comment, and the SPI form writes raw bytes. Both
 * round the tempo the same way and keep only its low eight bits in the second value. The
 * event-type code sits alone in the low four bits of the first value.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class CurrentTempoEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal CurrentTempoEventData(TempoEvent midiTempoEvent, MidiEventConvertType eventConvertType) : base(eventConvertType) => _midiTempoEvent = midiTempoEvent;

        // Tempoイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Rounds away from zero, so 120.5 becomes 121. The 0xFF mask below then drops higher
            // bits, so a tempo of 300 is written as 44.
            var tempo = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Tempo: {tempo}", true);
            chipValue[0] = (ushort)((ushort)firmwareChannel & 0x0F);
            chipValue[1] = (ushort)(tempo & 0xFF);
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var tempo = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);
            code[0] = (byte)(firmwareChannel & 0x0F);
            code[1] = (byte)(tempo & 0xFF);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly TempoEvent _midiTempoEvent;
        #endregion
    }
}
