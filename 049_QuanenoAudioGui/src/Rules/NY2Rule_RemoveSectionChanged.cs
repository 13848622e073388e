/*
 * Registered for section removal in the NY2 table. Its Excuse does nothing, so removing a section
 * under NY2 runs no follow-up rules.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：RemoveSection
    /// 移除選擇Section
    /// </summary>
    class NY2Rule_RemoveSectionChanged : AbstractRule<Section>
    {
        public NY2Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            
        }
    }
}
