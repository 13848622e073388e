using Quaneno.Audio.Gui.Core;
using System.Windows;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_RemoveSectionChanged : AbstractRule<Section>
    {   
        public TELTENIXRule_RemoveSectionChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Removing a section triggers no follow-up rule for TELTENIX.
        /// </summary>
        public override void Excuse()
        {
        }
    }
}
