/*
 * Internal contract pairing a project check with a build to a path.
 */
namespace Quaneno.QSpeech.Core
{
    interface IDemoFileGenerate
    {
        void CheckProjectForBuild(QSpeechProject project);
        void Build(string path, QSpeechProject project);
    }
}
