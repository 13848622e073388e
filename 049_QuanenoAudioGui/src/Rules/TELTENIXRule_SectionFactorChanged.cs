using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractSectionRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {
        /// <summary>
        /// Gets the value that whether the change event of <see cref="TELTENIXRule_SectionFactorChanged"/> is lock.
        /// </summary>
        protected bool Lock { get; private set; }

        public TELTENIXRule_SectionFactorChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Clears the section status because the factor changed. With multi-change on, the factor
        /// is copied to every section.
        /// </summary>
        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(this.Section, this.Project.VoiceSection, this.Project.Info.Chip.Value);

            if (!this.Lock && this.Project.Info.MultiChange.Value)
            {
                // Lock prevents the copy from starting this rule again while it is still running.
                this.Lock = true;
                GlobalRule.Sections_FactorRule(this.Section, this.Project.VoiceSection, this.Value);
                this.Lock = false;
            }
        }
    }
}
