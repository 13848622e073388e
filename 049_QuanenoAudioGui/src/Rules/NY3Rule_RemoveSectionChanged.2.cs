/*
 * The Excuse method has no body, so removing a section starts no further rule work in this class.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY3Rule_RemoveSectionChanged : AbstractRule<Section>
    {

        public NY3Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse() 
        {
        }
    }

}
