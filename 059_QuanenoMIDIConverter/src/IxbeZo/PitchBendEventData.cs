/*
 * Wraps a pitch wheel change together with a bend index supplied by the caller, and writes them as
 * a two-value pitch bend chip. Both forms use the remapped channel, packed in bits 4-6 above the
 * event-type code, regardless of NY5 compatibility. The second value is the supplied index, not
 * the raw wheel value. The word form adds a comment showing the wheel value centred on zero.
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
    internal class PitchBendEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal PitchBendEventData(PitchWheelChangeEvent pitchWheelChangeEvent, int convertPitchWheelIndex, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            // The bend index is stored as given; nothing in this class derives it from the wheel
            // value.
            _convertPitchWheelIndex = convertPitchWheelIndex;
        }

        // PitchBendイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var firmwareChannel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            var midiChannel = (int)_pitchWheelChangeEvent.Channel;
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var pitchWheelIndex = _convertPitchWheelIndex;
            writer.PrintSeparator();
            // MIDI pitch wheel values run 0-16383 with 8192 as centre, so a raw 8192 prints as 0
            // and 0 prints as -8192. This value appears only in the comment.
            writer.PrintComment($"Type: {MidiEventConvertType} Firmware CH: {firmwareChannel} Value: {_pitchWheelChangeEvent.Pitch - 8192} MIDI CH: {midiChannel}", true);
            #region 短時間用チップ
            chipValue[0] = (ushort)((ushort)((firmwareChannel << 4) & 0x70) | ((ushort)firmwareTone & 0x0F));
            // Only the low eight bits of the index are written, so indexes 0-255 pass through
            // unchanged and 256 becomes 0.
            chipValue[1] = (ushort)((ushort)pitchWheelIndex & 0xFF);
            #endregion
            #region チップ出力
            writer.PrintCode(chipValue);
            #endregion
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var pitchWheelIndex = _convertPitchWheelIndex;
            code[0] = (byte)((byte)((byte)(firmwareChannel << 4) & 0x70) | ((byte)firmwareTone & 0x0F));
            code[1] = (byte)((byte)pitchWheelIndex & 0xFF);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private readonly int _convertPitchWheelIndex;
        #endregion
    }
}
