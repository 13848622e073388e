using Quaneno.Audio.Gui.Core;
using System;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractSectionRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_SectionSplitChanged : AbstractSectionRule<Boolean>
    {
        /// <summary>
        /// Gets the value that whether the change event of <see cref="TELTENIXRule_SectionSplitChanged"/> is lock.
        /// </summary>
        protected Boolean Lock { get; private set; }

        public TELTENIXRule_SectionSplitChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Recomputes the split info and clears this section's status on every change. With
        /// multi-change on, the new value is copied to the other sections.
        /// </summary>
        public override void Excuse()
        {
            GlobalRule.Info_SplitRule(this.Project.VoiceSection, this.Project.Info);
            GlobalRule.ClearSectionStatus(this.Section, this.Project.VoiceSection, this.Project.Info.Chip.Value);

            if (!this.Lock && this.Project.Info.MultiChange.Value)
            {
                // Lock prevents the copy to other sections from starting this rule again while the
                // copy is still running.
                this.Lock = true;
                GlobalRule.Sections_SplitRule(this.Section, this.Project.VoiceSection,this.Value);
                this.Lock = false;
            }
        }
    }
}
