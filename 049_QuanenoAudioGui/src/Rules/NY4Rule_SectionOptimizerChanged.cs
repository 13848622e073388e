/*
 * Clears the changed section's status. When MultiChange is on, the new optimizer type is also
 * passed to Sections_OptimizerRule for the section list. The Lock flag skips that step if Excuse
 * runs again on this same instance while it is still in progress.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionOptimizerChanged : AbstractSectionRule<NoiseFilterEqOptimizerType>
    {
        protected bool Lock { get; private set; }

        public NY4Rule_SectionOptimizerChanged(VoiceSectionProject project) : base(project){ }
 
        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            if (!this.Lock && Project.Info.MultiChange.Value)
            {
                this.Lock = true;
                GlobalRule.Sections_OptimizerRule(Section, Project.VoiceSection, this.Value);
                this.Lock = false;
            }
        }
    }

}
