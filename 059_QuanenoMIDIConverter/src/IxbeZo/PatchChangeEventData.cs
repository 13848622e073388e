/*
 * Encodes a program change as a patch change chip giving the list position of the selected patch.
 * The patch number is looked up by Id in the percussion list when the MIDI channel is 0x0A, and in
 * the instrument list otherwise. That position is packed with the channel and event-type code. The
 * word form adds a comment and honours the NY5-compatible channel choice, which uses the stored
 * track number. The SPI form always uses the remapped channel.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class PatchChangeEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal PatchChangeEventData(PatchChangeEvent patchChangeEvent, MidiEventConvertType eventConvertType, int trackNumber) : base(eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
            _trackNumber = trackNumber;
        }

        // PatchChangeイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var midiChannel = (int)_patchChangeEvent.Channel;
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var instrumentId = _patchChangeEvent.Patch;
            // The NY5 branch tests the remapped channel for 0x0A, while the list lookup below
            // tests the original MIDI channel.
            var firmwareChannel = config.NY5Compatible ? SpeicalPercussionChannelIndex(_patchChangeEvent.RemappingChannel == 0x0A, _trackNumber) : IcChannelIndex(_patchChangeEvent.RemappingChannel);
            // When no patch has that Id, Find returns null and IndexOf finds no match in a list
            // without null entries, giving -1. The 0x7F mask below then writes that as 127.
            var firmwareInstrument = _patchChangeEvent.Channel == 0x0A ? percussions.IndexOf(percussions.Find(x => x.Id == instrumentId)) : instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} "
                          + $"Firmware CH: {firmwareChannel} "
                          + $"instrument: {instrumentId} "
                          + $"MIDI CH: {midiChannel}", true);
            // Channel goes in bits 4-6 and type code in bits 0-3. The second value keeps the list
            // index's low seven bits, so index 3 stays 3 and index 130 becomes 2.
            chipValue[0] = (ushort)(((ushort)firmwareChannel << 4) & 0x70 | (ushort)firmwareTone & 0x0F);
            chipValue[1] = (ushort)(firmwareInstrument & 0x7F);
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = IcChannelIndex(_patchChangeEvent.RemappingChannel);
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var instrumentId = _patchChangeEvent.Patch;
            var firmwareInstrument = _patchChangeEvent.Channel == 0x0A ? percussions.IndexOf(percussions.Find(x => x.Id == instrumentId)) : instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));
            code[0] = (byte)((byte)((byte)firmwareChannel << 4) & 0x70 | (byte)firmwareTone & 0x0F);
            code[1] = (byte)((byte)firmwareInstrument & 0x7F);
            writer.PrintCode(code);
        }

        #region フィールド
        private int _trackNumber;
        private readonly PatchChangeEvent _patchChangeEvent;
        #endregion
    }
}
