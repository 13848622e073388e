/*
 * Emits the end code that closes a chip sequence: a single value whose only content is the
 * four-bit event-type code in its low bits. The word form prints a separator and a type comment
 * before the code. The SPI form writes just the one byte.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class EndCodeEventData : IxbeZoMidiEventConvertDataBase
    {
        // コンストラクタ
        internal EndCodeEventData(MidiEventConvertType eventConvertType) : base(eventConvertType) { }

        // ストップチップを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[1];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}", true);
            // No payload is packed here, so every bit above the type code stays zero.
            chipValue[0] = (ushort)((ushort)firmwareChannel & 0x0F);
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[1];
            var firmwareChannel = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            code[0] = (byte)((byte)firmwareChannel & 0x0F);
            writer.PrintCode(code);
        }
    }
}
