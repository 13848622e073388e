/*
 * Declares the contracts for option objects, bin file building and project encoding, and the build
 * and encode calls take cancellation and progress reporting from the caller.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.VoiceEncoder.Core
{
    public interface IOptionBase
    {
        bool Enabled
        {
            get;
            set;
        }
        string Text
        {
            get;
            set;
        }
    }
    public interface IOption
    {
        void ChangeRuleTable(RulesTable ruleTable);
    }
    public interface IBinFileGenerater
    {
        /// <summary>
        /// By default this exports without a bin file and with download off, and warnings are
        /// passed to the warningMessage callback.
        /// </summary>
        void Build(VoiceEncoderProject project, string qcPath, CancellationTokenSource cancellationTokenSource,RelayProgressHandler handler, Action<System.IO.ErrorEventArgs> warningMessage, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false);
        bool VerifySection(VoiceEncoderProject project);
    }

    public interface IEncodeGenerater
    {
        void Encode(VoiceEncoderProject project, CancellationToken cancellationToken, RelayProgressHandler handler);
        /// <summary>
        /// This overload works on a given list of sections and reports through the general
        /// IProgressHandler instead of RelayProgressHandler.
        /// </summary>
        void Encode(VoiceEncoderProject project, IList<IGuiVoiceSection> sections, CancellationToken cancellationToken, IProgressHandler handler);
        void RampUpDown(VoiceEncoderProject project, IList<IGuiVoiceSection> sections, CancellationToken cancellationToken, RelayProgressHandler handler);
        long CalculateTotalRomSize(VoiceEncoderProject project);
    }
}
