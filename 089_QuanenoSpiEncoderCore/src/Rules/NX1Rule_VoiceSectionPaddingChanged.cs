/*
 * Excuse resets the voice section's ROM size to 0; the new Int32 padding value is not read.
 */
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_VoiceSectionPaddingChanged : AbstractSectionRule<Int32, Voice_Section>
    {
        public NX1Rule_VoiceSectionPaddingChanged(SpiEncoderProject project) : base(project) {}
        public override void Excuse() {
            Section.RomSize = 0;
        }
    }
}
