/*
 * After a section's play tempo changes, re-runs GlobalRule.OPTION_Step_PlayTempo_Rule on every
 * step in every sentence table whose Section refers to this section. Sections are compared with
 * Equals, and steps without a section are skipped.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     細項PlayTempo改變規則
    /// </summary>
    internal class NY2DARule_SectionPlayTempo_Changed : AbstractSectionRule<PlayTempo>
    {
        public NY2DARule_SectionPlayTempo_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            foreach (var stepTable in Project.Sentences.Items.SelectMany(sentence => sentence.Value).Where(e => e.Section.Value != null).Where(e => e.Section.Value.Equals(Section)).Select(e => e))
            {
                GlobalRule.OPTION_Step_PlayTempo_Rule(stepTable);
            }
        }
    }
}
