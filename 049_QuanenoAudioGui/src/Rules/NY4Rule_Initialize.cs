/*
 * Resets the project by initializing the project info first and then the voice section list. The
 * project is supplied once, at construction.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_Initialize : IRule
    {
        protected VoiceSectionProject Project { get; }

        public NY4Rule_Initialize(VoiceSectionProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            this.Project.Info.Initialize();
            this.Project.VoiceSection.Initialize();
        }
    }
}
