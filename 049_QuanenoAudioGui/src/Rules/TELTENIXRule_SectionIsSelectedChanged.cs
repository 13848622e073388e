/*
 * Recomputes the voice section's selected ROM size whenever a section's selection flag changes.
 */
using Quaneno.Audio.Gui.Core;
using System.Linq;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractSectionRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        public TELTENIXRule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Sums RomSize over every item whose IsSelected is true; with none selected the total
            // is 0, and sizes 3 and 5 selected give 8.
            this.Project.VoiceSection.SelectedRomSize = this.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);
        }
    }
}
