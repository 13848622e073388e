/*
 * Declares the build contract: check a project for building, build it to a string, and produce its
 * configure file.
 */
using Quaneno.Configure.Core;

namespace Quaneno.QSpeech.Core.BinFiles
{
    internal interface IQCBuilder
    {
        void CheckProjectForBuild(QSpeechProject project);
        string Build(QSpeechProject projecte);
        AbstractConfigureFile BuildConfigure(QSpeechProject project);
    }
}
