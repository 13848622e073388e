/*
 * Base class for NY7 event states. It sets the chip family to VALRATRA, leaves SPI output empty
 * unless a subclass overrides it, and maps a MIDI channel to a zero-based chip index by
 * subtracting one.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class NY7V2MidiEventConvertDataBase : AbstractMidiEventConvertDataBase<NY7QMidiConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        protected NY7V2MidiEventConvertDataBase(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
        }

        /// <summary>
        /// Unlike IxbeZo, channel 10 is not remapped here, so it becomes index 9.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            // Channel 1 gives index 0, and no channel is treated specially.
            return channel - 1;
        }
    }
}
