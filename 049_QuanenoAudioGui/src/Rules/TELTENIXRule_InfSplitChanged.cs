/*
 * Picks the global split-enabled or split-disabled rule for the voice section when the project's
 * split setting changes.
 */
using Quaneno.Audio.Gui.Core;
using System;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractSectionRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_InfSplitChanged : AbstractSectionRule<Boolean>
    {
        public TELTENIXRule_InfSplitChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The branch follows this rule's own Value, but both branches pass Info.Split.Enabled
            // as read from the project.
            if (this.Value)
            {
                GlobalRule.Section_Split_EnabledRule(this.Project.VoiceSection, this.Project.Info.Split.Enabled);
            }
            else
            {
                GlobalRule.Section_Split_DisabledRule(this.Project.VoiceSection, this.Project.Info.Split.Enabled);
            }
        }
    }
}
