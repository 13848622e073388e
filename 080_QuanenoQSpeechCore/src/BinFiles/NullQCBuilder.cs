/*
 * Implements the QC builder interface with no work: the project check does nothing, Build returns
 * an empty string and BuildConfigure returns null.
 */
using Quaneno.Configure.Core;

namespace Quaneno.QSpeech.Core.BinFiles
{
    class NullQCBuilder : IQCBuilder
    {
        public void CheckProjectForBuild(QSpeechProject project)
        {
        }

        public string Build(QSpeechProject project)
        {
            return string.Empty;
        }

        public AbstractConfigureFile BuildConfigure(QSpeechProject project)
        {
            return null;
        }
    }
}
