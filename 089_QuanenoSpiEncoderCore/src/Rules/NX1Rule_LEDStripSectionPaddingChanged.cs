/*
 * Excuse zeroes the LED strip section's ROM size and ignores the new int padding value passed to
 * the rule.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_LEDStripSectionPaddingChanged : AbstractLEDStrip_SectionRule<int>
    {
        public NX1Rule_LEDStripSectionPaddingChanged(SpiEncoderProject project) : base(project) { }
        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
