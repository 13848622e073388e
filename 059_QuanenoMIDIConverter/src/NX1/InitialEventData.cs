/*
 * Initial NX1 event that writes nothing for the chip target. For the SPI chip target it writes a
 * block of 12 zero bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    internal class InitialEventData : NX1MidiEventConvertDataBase
    {
        internal InitialEventData(MidiEventConvertType eventConvertType, int eventStartTime) 
            : base(eventConvertType, eventStartTime)
        {
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            // A new byte array starts zero-filled, so all 12 printed bytes are zero. The count is
            // fixed and does not depend on the event or the config.
            byte[] emptyArray = new byte[12];

            writer.PrintCode(emptyArray);
        }
    }
}
