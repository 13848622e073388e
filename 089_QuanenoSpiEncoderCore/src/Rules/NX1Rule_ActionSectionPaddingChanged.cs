/*
 * Excuse sets the affected action section's ROM size to 0 and changes nothing else; the new Int32
 * value is never read.
 */
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_ActionSectionPaddingChanged : AbstractSectionRule<Int32, Action_Section>
    {
        public NX1Rule_ActionSectionPaddingChanged(SpiEncoderProject project) : base(project) { }
        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
