/*
 * Writes an inserted marker as a compact marker chip. The word form packs the marker into one
 * 16-bit value above the four-bit event-type code. The SPI form instead writes two bytes like the
 * full marker chip: the type code alone in the first byte, the marker in the second.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class ShortMarkerEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal ShortMarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType) => _insertMarker = insertMarker;

        // ShortMarkerイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[1];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var marker = _insertMarker.Number;
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {marker}", true);
            // The marker keeps its low six bits, placed in bits 4-9. For example, marker 5 with
            // type code 3 gives 0x53, and marker 70 is cut to 6.
            chipValue[0] = (ushort)(((ushort)marker & 0x3F) << 4 | (ushort)firmwareChannel & 0x0F);
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var marker = _insertMarker.Number;
            code[0] = (byte)((byte)firmwareChannel & 0x0F);
            // The SPI byte keeps eight bits of the marker, so markers 64-255 survive here but not
            // in the word form.
            code[1] = (byte)(marker & 0xFF);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly InsertMarker _insertMarker;
        #endregion
    }
}
