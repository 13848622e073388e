/*
 * Excuse sets the MIDI section's ROM size to 0; the new Int32 padding value is never read.
 */
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_MidiSectionPaddingChanged : AbstractSectionRule<Int32, Midi_Section>
    {
        public NX1Rule_MidiSectionPaddingChanged(SpiEncoderProject project) : base(project) { }
        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
