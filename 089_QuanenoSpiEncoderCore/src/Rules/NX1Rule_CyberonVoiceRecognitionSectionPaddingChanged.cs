
/*
 * Excuse resets the CyberonVoiceRecognition section's ROM size to 0; the new int value itself is
 * never read.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_CyberonVoiceRecognitionSectionPaddingChanged : AbstractCyberonVoiceRecognition_SectionRule<int>
    {
        public NX1Rule_CyberonVoiceRecognitionSectionPaddingChanged(SpiEncoderProject project) : base(project)
        { }
        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
