/*
 * Recomputes SelectedRomSize as the sum of RomSize over every section whose IsSelected value is
 * true. For example, selected sizes 100 and 250 give 350, and selecting nothing gives 0.
 */
using System.Linq;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：IsSelected.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        public NX1Rule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);
        }
    }
}
