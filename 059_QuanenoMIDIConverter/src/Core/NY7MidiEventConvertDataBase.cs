using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// VALRATRA event whose first code word starts with the delta time since the previous event.
    /// </summary>
    internal abstract class NY7MidiEventConvertDataBase : AbstractMidiEventConvertDataBase<NY7QMidiConfig>
    {
        /// <summary>
        /// Largest delta that fits the 12-bit field of the first code word.
        /// </summary>
        private const int MaxLongDeltaTime = 4095;

        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        protected NY7MidiEventConvertDataBase(int eventDeltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            // Longer gaps come as separate long delta events, so only the low 12 bits are kept.
            EventDeltaTime = eventDeltaTime & MaxLongDeltaTime;
        }

        public long EventDeltaTime { get; set; }

        /// <summary>
        /// Empty: VALRATRA songs are only written in the chip form.
        /// </summary>
        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
        }

        /// <summary>
        /// IC channels start at 0, MIDI channels at 1.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            return channel - 1;
        }

        public override string ToString()
        {
            return $"[Delta Time] {EventDeltaTime} [Type] {MidiEventConvertType}";
        }
    }
}
