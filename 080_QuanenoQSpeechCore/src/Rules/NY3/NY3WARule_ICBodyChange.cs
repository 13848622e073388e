/*
 * When the selected IC body changes, the project's ROM size is reset through the shared NY3 rule
 * helper.
 */
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3WARule_ICBodyChange(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            NY3WARule.Reset_ROMSize(Project);
        }
    }
}
