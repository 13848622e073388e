/*
 * Project operations reached through the proxy that the loader returns. Inputs are file and
 * directory paths plus text and section lists, and each call reports a bool or a
 * BuildProjectResult.
 */
using System.Collections.Generic;


namespace Quaneno.QTone.Domain
{
    internal interface IDomainApi_MP3Like
    {
        bool SupportProject(string inputProjectPath);

        bool ExportProject(string inputProjectPath, string outputProjectPath, string outputResourceDirectory);

        BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath);

        BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath);

        BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections);

        bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections);
    }
}
