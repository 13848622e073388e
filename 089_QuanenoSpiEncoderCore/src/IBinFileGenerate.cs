using System;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Builds the flash image, the demo QCode program and its compiled form for one chip series.
    /// </summary>
    public interface IBinFileGenerate
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        BuildProjectResult Build(string path, SpiEncoderProject project, BuildProjectConfigure configure);

        void GenerateDemoQc(SpiEncoderProject project, string qcFilePath, string spiProjectPath, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false);

        void QCodeBuild(SpiEncoderProject project, string qcFilePath, string spiProjectPath, string spiBinFilePath, string toolName, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Writes the event table (sentences, steps and section addresses) of a project.
    /// </summary>
    internal interface IEVBuilder
    {
        void Build(Stream outStream, SpiEncoderProject project);
    }
}
