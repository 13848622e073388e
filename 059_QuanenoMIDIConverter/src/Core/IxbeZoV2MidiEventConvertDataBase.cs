/*
 * Base class for IxbeZo event states. It fixes the chip family, makes SPI output do nothing unless
 * a subclass overrides it, and provides helpers that map MIDI channels and tracks to chip indexes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class IxbeZoV2MidiEventConvertDataBase : AbstractMidiEventConvertDataBase<IxbeZoQMidiConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;

        protected IxbeZoV2MidiEventConvertDataBase(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
        }

        protected int IcChannelIndex(int channel)
        {
            // ICのチャンネル配置が違う
            if (channel == 10)
            {
                channel = 8;
            }

            return channel - 1;
        }

        /// <summary>
        /// Percussion tracks are shifted past the melodic ones: track 1 gives 0 when melodic and 4
        /// when percussion.
        /// </summary>
        protected int SpeicalPercussionChannelIndex(bool isPercussion, int track)
        {
            if (!isPercussion)
            {
                return track - 1;
            }

            return track + 3;
        }
    }
}
