/*
 * Writes an inserted marker as a two-value marker chip. The first value carries only the four-bit
 * event-type code and the second carries the marker number. The word form adds a separator and a
 * comment showing the marker before the codes. The SPI form writes two bytes with the same layout.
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
    internal class MarkerEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal MarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType) => _insertMarker = insertMarker;

        // Markerイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var marker = _insertMarker.Number;
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {marker}", true);
            chipValue[0] = (ushort)((ushort)firmwareChannel & 0x0F);
            // Only the low eight bits of the marker number are kept, so marker 260 is written as 4
            // and marker 255 as 255.
            chipValue[1] = (ushort)(marker & 0xFF);
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var marker = _insertMarker.Number;
            code[0] = (byte)((byte)firmwareChannel & 0x0F);
            code[1] = (byte)(marker & 0xFF);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly InsertMarker _insertMarker;
        #endregion
    }
}
