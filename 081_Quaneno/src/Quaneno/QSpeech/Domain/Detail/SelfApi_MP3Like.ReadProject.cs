using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Project;
using System;

namespace Quaneno.QSpeech.Domain.Detail
{
    internal partial class SelfApi_MP3Like
    {
        /// <summary>
        /// Reads a Q-Speech project file of any version the project manager reads. Item1 is false,
        /// with no project, when the file cannot be read as a project.
        /// </summary>
        private Tuple<bool, QSpeechProject> ReadProject(string inputProjectPath)
        {
            try
            {
                return Tuple.Create(true, QSpeechProjectManager.Read(inputProjectPath));
            }
            catch
            {
                return Tuple.Create(false, (QSpeechProject)null);
            }
        }
    }
}
