/*
 * Contract for the single, unversioned back end that Load_MP3Like creates as SelfApi_MP3Like in
 * its own domain. Builds and project generation return BuildProjectResult, and Cancel takes no
 * argument, unlike the token-source scheme of the level interfaces.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Domain
{
    interface IDomainApi_MP3Like
    {
        bool ExportProject(string inputProjectPath, string outputProjectDirectory);

        BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath);

        BuildProjectResult Optimize(string inputProjectPath);
        BuildProjectResult GenerateDefaultProject(string outputProjectPath, ChipFamily family, long spiFlashSize, byte systemClcok, List<VoiceSectionInformation> sections, bool isCalculateVoiceRomSize);
        bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, ChipFamily family, long spiFlashSize, byte systemClcok, List<VoiceSectionInformation> sections);

        bool IsSupportProject(string inputProjectPath, bool isCommonOTPCode = false);

        void Cancel();
    }
}
