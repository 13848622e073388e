/*
 * Base for IxbeZoTone event states: it fixes the chip family to IxbeZo, makes ConvertToSPIChip
 * write nothing unless overridden, and maps channels to indexes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZoToneイベント変換ベースクラス
    /// </summary>
    internal abstract class IxbeZoToneEventConvertDataBase : AbstractMidiEventConvertDataBase<IxbeZoQMidiConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;
        protected IxbeZoToneEventConvertDataBase(MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
        }

        /// <summary>
        /// Channels 10 and 0 are both redirected to 8, so they share index 7 with channel 8;
        /// channel 0 therefore gives 7 rather than −1, and channel 4 gives 3.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            if (channel == 10 || channel == 0)
            {
                channel = 8;
            }
            return channel - 1;
        }
    }
}
