/*
 * Encodes a delta time as a two-value long delta chip by splitting it into its low four bits and
 * its bits 4-10. Both the word form and the SPI byte form use the same layout, so each keeps
 * eleven bits of the delta. The first value holds the low bits above the event-type code, and the
 * second value holds the rest.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class LongDeltaTimeEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal LongDeltaTimeEventData(int longDeltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType) => _longDeltaTime = longDeltaTime;

        // LongDeltaTimeChipイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var longDeltaTime = _longDeltaTime;
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Long Delta Time: {longDeltaTime}", true);
            // Bits 4-10 go into lowerDelta and bits 0-3 into upperDelta. For example, delta 300
            // (0x12C) gives lowerDelta 0x12 and upperDelta 0xC. Bits above 10 are dropped, so 2048
            // encodes like 0.
            var lowerDelta = (longDeltaTime & 0x000007F0) >> 4;
            var upperDelta = longDeltaTime & 0x0000000F;
            #region 長時間用チップ
            // Continuing the example with a type code of 2, the first value becomes 0xC2 and the
            // second 0x12.
            chipValue[0] = (ushort)((ushort)((upperDelta << 4) & 0xF0) | ((ushort)firmwareChannel & 0x0F));
            chipValue[1] = (ushort)((ushort)lowerDelta & 0x7F);
            #endregion
            #region チップ出力
            writer.PrintCode(chipValue);
            #endregion
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[2];
            var longDeltaTime = _longDeltaTime;
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var lowerDelta = (longDeltaTime & 0x000007F0) >> 4;
            var upperDelta = longDeltaTime & 0x0000000F;
            code[0] = (byte)((byte)((upperDelta << 4) & 0xF0) | ((byte)firmwareChannel & 0x0F));
            code[1] = (byte)((byte)lowerDelta & 0x7F);
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly int _longDeltaTime;
        #endregion
    }
}
