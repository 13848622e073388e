/*
 * Contract for generators that build output at a path, either for a chip series alone or for a
 * whole project. Each build takes a build config and a CancellationToken. The contract exposes
 * ProgressChanged for progress reports and computes ROM-size results for a project or for one
 * section on a chip.
 */
using Quaneno.Tools.QSpeech;
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.QSpeech.Core
{
    public interface IBinFileGenerate
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Only the series overload returns a console result message; the project overload returns
        /// nothing.
        /// </summary>
        QSpeechConsoleResultMessage Build(string path, ChipSeries series, QSpeechProjectBuildConfig config, CancellationToken cancellationToken);
        void Build(string path,QSpeechProject project, QSpeechProjectBuildConfig config, CancellationToken cancellationToken);
        RomsizeResult CalculateTotalROMSize(QSpeechProject project);
        RomsizeResult CalculateVoiceSize(ListRuleOption_Chip chip,NY3Section section);
    }
}
