/*
 * When a section's play tempo changes, finds each step in every sentence table whose section is
 * this one and reapplies GlobalRule.OPTION_Step_PlayTempo_Rule to it.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_SectionPlayTempo_Changed : AbstractSectionRule<PlayTempo>
    {
        public NY2BARule_SectionPlayTempo_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // SelectMany flattens each sentence's steps, and the null filter runs before Equals so
            // steps without a section are skipped without a null call.
            var steps = Project.Sentences
                .Items
                .SelectMany(sentence => sentence.Value, (sentence, step) => new { sentence, step })
                .Where(e => e.step.Section.Value != null)
                .Where(e => e.step.Section.Value.Equals(Section))
                .Select(e => e.step);

            foreach (var step in steps)
            {
                GlobalRule.OPTION_Step_PlayTempo_Rule(step);
            }
        }
    }
}
