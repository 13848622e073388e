/*
 * Contract for writing a project's bin file to a path, with an optional check list, cancellation
 * and progress reports through ProgressChanged, and for computing total ROM and per-section voice
 * sizes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Quaneno.Audio.Core;

namespace Quaneno.QTone.Core
{
    public interface IBinFileGenerate
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        void Build(String path, QToneProject project, bool generatecheckList = false, CancellationToken cancellationToken = default(CancellationToken));
        RomsizeResult CalculateTotalROMSize(QToneProject project);
        RomsizeResult CalculateVoiceSize(ListRuleOption_Chip chip,NY2Section section);
    }
}
