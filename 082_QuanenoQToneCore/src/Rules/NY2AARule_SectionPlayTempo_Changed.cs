/*
 * After a section's play tempo changes, re-runs the step play-tempo rule on every step that uses
 * that section.
 */
using System.Linq;
using Quaneno.QTone.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{

    internal class NY2AARule_SectionPlayTempo_Changed : AbstractSectionRule<PlayTempo>
    {
        public NY2AARule_SectionPlayTempo_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            // Flattens every sentence table into its steps, skips steps with no section, and
            // matches the rest against Section with Equals.
            foreach (var step in this.Project.Sentences.Items.SelectMany(sentence => sentence.Value, (sentence, step) => new { sentence, step })
                .Where(e => e.step.Section.Value != null)
                .Where(e => e.step.Section.Value.Equals(Section))
                .Select(e => e.step))
            {
                GlobalRule.OPTION_Step_PlayTempo_Rule(step);

            }
        }

    }

}
