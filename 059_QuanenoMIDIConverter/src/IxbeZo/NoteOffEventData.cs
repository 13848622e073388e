/*
 * Encodes a note-off as a chip built from a firmware channel, the note's conversion serial number
 * and the event-type code. When NY5 compatibility is set, the word form takes the channel from the
 * percussion-aware index. It prints a comment with the pitch name, channels and serial numbers,
 * then packs everything into one 16-bit value. The SPI form always uses the remapped channel and
 * spreads the same fields over two bytes.
 */
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class NoteOffEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal NoteOffEventData(NoteOffEventSet noteOffEvent, MidiEventConvertType eventConvertType) : base(eventConvertType) => _noteOffEvent = noteOffEvent;

        // NoteOffイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[1];
            // With NY5 compatibility, the channel is derived from whether the MIDI channel equals
            // 0x0A and from the track number, rather than from RemappingChannel.
            var firmwareChannel = config.NY5Compatible ? SpeicalPercussionChannelIndex(_noteOffEvent.Channel == 0x0A, _noteOffEvent.TrackNumber) : IcChannelIndex(_noteOffEvent.RemappingChannel);
            var midiChannel = (int)_noteOffEvent.Channel;
            // The octave index feeds the printed pitch label, where it is shown one higher, e.g.
            // index 3 prints as octave 4.
            var firmwareOctave = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            var firmwarePitch = Services.GetMappingPitch(_noteOffEvent.NoteNumber);
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var convertSerialNumber = _noteOffEvent.ConvertSerialNumber;
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} "
                          + $"Pitch: {(Services.GetPitchText(_noteOffEvent.NoteNumber) + (firmwareOctave + 1))}({_noteOffEvent.NoteNumber}) "
                          + $"Firmware CH: {firmwareChannel} "
                          + $"MIDI CH: {midiChannel} "
                          + $"F/W SN: {_noteOffEvent.ConvertSerialNumber} ({_noteOffEvent.GlobalSerialNumber})", true);
            // Layout: serial number in bits 7-9, channel in bits 4-6, type code in bits 0-3. For
            // example, serial 2, channel 1 and code 5 give 0x115. Serial numbers above 7 lose
            // their upper bits.
            chipValue[0] = (ushort)((((ushort)convertSerialNumber << 7) & 0x380) | (((ushort)firmwareChannel << 4) & 0x70) | ((ushort)firmwareTone & 0x0F));
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = IcChannelIndex(_noteOffEvent.RemappingChannel);
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var convertSerialNumber = _noteOffEvent.ConvertSerialNumber;
            // The SPI form puts channel and type code in the first byte, and the serial number's
            // low three bits alone in the second.
            code[0] = (byte)((byte)((byte)firmwareChannel << 4) & 0x70 | (byte)firmwareTone & 0x0F);
            code[1] = (byte)((byte)convertSerialNumber & 0x07);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly NoteOffEventSet _noteOffEvent;
        #endregion
    }
}
