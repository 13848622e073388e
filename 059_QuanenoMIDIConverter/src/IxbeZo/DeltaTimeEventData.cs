/*
 * Wraps a delta time and encodes it as a single short delta-time chip, with the delta packed above
 * a four-bit event-type code. The word form and the SPI byte form keep different widths of the
 * delta, so the same delta can give different results in each.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class DeltaTimeEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal DeltaTimeEventData(int deltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType) => _deltaTime = deltaTime;

        // DeltaTimeイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[1];
            var deltaTime = _deltaTime;
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Delta Time: {deltaTime}", true);
            #region 短時間用チップ
            // The delta lands in bits 4-9, so only its low six bits survive. For example, delta 5
            // with type code 3 gives 0x53, while delta 70 is cut to 6.
            chipValue[0] = (ushort)((((ushort)deltaTime << 4) & 0x3F0) | ((ushort)firmwareChannel & 0x0F));
            #endregion
            #region チップ出力
            writer.PrintCode(chipValue);
            #endregion
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[1];
            var deltaTime = _deltaTime;
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // The byte form keeps only bits 4-7, so just the low four bits of the delta are
            // written. For example, delta 20 comes out as 4 and delta 16 as 0.
            code[0] = (byte)((byte)((deltaTime << 4) & 0xF0) | ((byte)firmwareChannel & 0x0F));
            writer.PrintCode(code);
        }

        #region フィールド
        private readonly int _deltaTime;
        #endregion
    }
}
