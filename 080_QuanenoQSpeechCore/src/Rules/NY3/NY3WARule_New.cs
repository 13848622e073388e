/*
 * Rule for a new NY3 project. Its Excuse makes no change to the project.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 
{
    internal class NY3WARule_New : IRule
    {
        private readonly QSpeechProject _Project;

        public NY3WARule_New(QSpeechProject project)
        {
            _Project = project;
        }

        public void Excuse()
        {
        }
    }
}
