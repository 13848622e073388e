/*
 * Recomputes SelectedRomSize as the sum of RomSize over the selected sections. For example,
 * selected sizes of 100 and 250 with an unselected 40 give 350, and no selection gives 0.
 */
using Quaneno.Audio.Gui.Core;
using System.Linq;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {

        public NY4Rule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project) { }
        
        public override void Excuse()
        {
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);
        }
    }
}
