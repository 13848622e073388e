/*
 * Base for IxbeZo event states: it fixes the chip family to IxbeZo, makes ConvertToSPIChip write
 * nothing unless overridden, and provides channel and track index helpers.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZo MIDIイベント変換ベースクラス
    /// </summary>
    internal abstract class IxbeZoMidiEventConvertDataBase : AbstractMidiEventConvertDataBase<IxbeZoQMidiConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;

        protected IxbeZoMidiEventConvertDataBase(Collection.MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
        }

        /// <summary>
        /// Turns a 1-based channel into a zero-based index, with channel 10 redirected to 8, so
        /// channels 8 and 10 both give 7; channel 3 gives 2.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            if (channel == 10)
            {
                channel = 8;
            }
            return channel - 1;
        }

        /// <summary>
        /// Percussion tracks are offset by 3 and others by −1, so track 1 gives 4 for percussion
        /// and 0 otherwise.
        /// </summary>
        protected int SpeicalPercussionChannelIndex(bool isPercussion, int track)
        {
            return isPercussion ? (track + 3) : track - 1;
        }
    }
}
