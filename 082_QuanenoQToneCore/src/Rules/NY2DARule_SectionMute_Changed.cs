/*
 * When a mute section's Mute value changes, re-encodes its data with EncodeFactory.EncodeMute,
 * passing whether the channel mode is One. It then recalculates that section's voice ROM size and
 * the total ROM size. Non-mute sections and non-NY2 options are ignored.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     細項Mute改變規則
    /// </summary>
    internal class NY2DARule_SectionMute_Changed : AbstractSectionRule<int>
    {
        public NY2DARule_SectionMute_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            var mute = Section as NY2MuteSection;
            if (mute != null && option != null)
            {
                mute.ModifyEncodeData(EncodeFactory.EncodeMute(mute.Mute.Value, option.Channel.Value == ChannelModeType.One));
                Project.CalculateVoiceRomSize(mute);
                Project.CaculateTotalRomSize();
            }
        }
    }
}
