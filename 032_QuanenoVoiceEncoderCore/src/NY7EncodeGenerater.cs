/*
 * Encodes one VALRATRA voice section in either of two passes. RampUpDownAction runs an ADSR
 * configuration with fixed arguments and expects the RampUpDown status. EncodeAction takes its
 * settings from the section, expects OK and also writes the split report. Both forward progress to
 * the handler, store ROM size as SizeInWord, recalculate the project total and mark the section
 * Fail on any exception.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Tools;

using System;
using System.ComponentModel;
using System.Threading;

using Quaneno.VoiceEncoder.Core.Factory;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Encodes VALRATRA clips. Unlike the NY6 and NX1 generators, it also has a ramp up/down pass with
    /// its own fixed settings.
    /// </summary>
    internal class NY7EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                // Every argument except the path and token is fixed, so the section's own factor,
                // split and filter choices do not affect this pass.
                NY7MakeADSREncodingConfigure makeADSREncodingConfigure = new NY7MakeADSREncodingConfigure(section.Path.Value,
                    VoiceEncodingFactor.Factor16, 1, true, false,
                    true, NoiseFilterEqOptimizerType.EqOptimizer3,
                    null, true, cancellationToken);
                // The handler may be null, in which case percentages are dropped.
                EventHandler<ProgressChangedEventArgs> handleProgressChanged = (sender, e) =>
                    {
                        handler?.ProgressChange(e.ProgressPercentage);
                    };
                makeADSREncodingConfigure.ProgressChange += handleProgressChanged;
                IEncodingResult result = VoiceEncodeManager.Encode(makeADSREncodingConfigure);
                makeADSREncodingConfigure.ProgressChange -= handleProgressChanged;

                EncodingResult encodeResult = result as EncodingResult;

                section.Status.Value = GenerateStatus(encodeResult, StatusType.RampUpDown);
                // Size counts only when the status text equals the RampUpDown text, not the OK
                // text used by the normal pass; otherwise it is 0.
                section.RomSize = encodeResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.RampUpDown) ? encodeResult.SizeInWord : 0;

                Project.CaculateTotalRomSize();

                // After a ramp pass only the section data is updated; no split report is
                // generated.
                if (encodeResult != null)
                {
                    section.ModifySectionData(encodeResult.Info);
                }
            }
            catch
            {
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }

        /// <summary>
        /// Normal pass: uses the factor, split, noise filter and optimizer chosen on the section,
        /// then writes the VALRATRA split report.
        /// </summary>
        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                // The third argument is fixed at 1, as in the ramp pass.
                NY7EncodingConfigure encodingConfigure = new NY7EncodingConfigure(section.Path.Value, section.Factor.Value, 1,
                    section.NoiseFilter.Value, section.Split.Value, section.NoiseFilter.Value, section.Optimizer.Value,
                    null, cancellationToken);
                EventHandler<ProgressChangedEventArgs> handleProgressChanged = (sender, e) =>
                {
                    handler?.ProgressChange(e.ProgressPercentage);
                };
                encodingConfigure.ProgressChange += handleProgressChanged;
                IEncodingResult result = VoiceEncodeManager.Encode(encodingConfigure);
                encodingConfigure.ProgressChange -= handleProgressChanged;

                EncodingResult encodeResult = result as EncodingResult;

                section.Status.Value = GenerateStatus(encodeResult, StatusType.OK);
                // A null or non-OK result leaves RomSize at 0, so the project total recalculated
                // next excludes this section.
                section.RomSize = encodeResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodeResult.SizeInWord : 0;

                Project.CaculateTotalRomSize();

                if (encodeResult != null)
                {
                    section.ModifySectionData(encodeResult.Info);
                    GenerateSplitHtm(encodeResult.Info, section, FileType.TXT_VALRATRA_REPORT_FILE);
                }
            }
            catch
            {
                // Exceptions stop here: the section shows Fail and progress still reaches 100.
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }
    }
}
