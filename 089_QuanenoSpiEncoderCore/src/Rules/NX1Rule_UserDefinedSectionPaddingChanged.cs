
/*
 * Excuse resets the user-defined section's ROM size to 0 and ignores the new int padding value.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// パディング変更
    /// </summary>
    internal class NX1Rule_UserDefinedSectionPaddingChanged : AbstractUserDefined_SectionRule<int, UserDefined_Section>
    {
        public NX1Rule_UserDefinedSectionPaddingChanged(SpiEncoderProject project) : base(project)
        { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
