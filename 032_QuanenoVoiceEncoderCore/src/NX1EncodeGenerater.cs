/*
 * Encodes one NX1 voice section. EncodeAction picks a configuration class by the section's
 * algorithm and runs VoiceEncodeManager.Encode, forwarding progress to the handler. It then writes
 * status, ROM size, section data and a report back onto the section. SetQio decides whether QIO
 * ids go into the configuration, and CalculateTotalRomSize sums the per-section sizes that
 * EncodeAction stores. The ramp up/down pass does nothing for this chip.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.VoiceEncoder.Core.Factory;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using static Quaneno.VoiceEncoder.Core.Factory.OptionFactory;

namespace Quaneno.VoiceEncoder.Core
{
    internal class NX1EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler) { }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                AbstractNX1EncodingConfigure encodingConfigure;
                // Filled with ids 0 to QioSignal.Value - 1 only when SetQio holds; a value of 3
                // gives 0, 1, 2. Otherwise it stays empty and QIO is passed as off.
                List<int> qio = new List<int>();

                if (SetQio(section, section.Algorithm.Value))
                {
                    for (int id = 0; id < section.QioSignal.Value; id++)
                    {
                        qio.Add(id);
                    }
                }

                switch (section.Algorithm.Value)
                {
                    case VoiceEncodingAlgorithm.Subband_Float:
                        encodingConfigure = new NX1SubbandEncodingConfigure(
                        section.Path.Value, section.SubbandBandwidth.Value, section.Factor.Value, section.Split.Value,
                        section.NoiseFilter.Value, section.Optimizer.Value,
                        true, section.Loop.Enabled && section.Loop.Value, null,
                        new QioConfigure(SetQio(section, section.Algorithm.Value), qio, null, true), null,
                        cancellationToken);
                        break;
                    case VoiceEncodingAlgorithm.Subband_Float2:
                        encodingConfigure = new NX1Subband2EncodingConfigure(
                        section.Path.Value, section.SubbandBandwidth.Value, section.Factor.Value, section.Split.Value,
                        section.NoiseFilter.Value, section.Optimizer.Value,
                        true, section.Loop.Enabled && section.Loop.Value, null,
                        new QioConfigure(SetQio(section, section.Algorithm.Value), qio, null, true), null,
                        cancellationToken);
                        break;
                    // The CELP branch builds no QioConfigure and no loop flag, so QIO and loop
                    // settings never reach this algorithm.
                    case VoiceEncodingAlgorithm.Celp_2400_Float:
                        encodingConfigure = new NX1CelpEncodingConfigure(section.Path.Value, section.Split.Value,
                        section.NoiseFilter.Value, section.Optimizer.Value,
                        true, null,
                        cancellationToken);
                        break;
                    // Any other algorithm uses the generic configuration, with bit type Bit16_4
                    // for Quantization4, Bit4_ADPCM for ADPCM and Bit5_5 for every remaining
                    // algorithm.
                    default:
                        encodingConfigure = new NX1EncodingConfigure(section.Path.Value,
                        section.Algorithm.Value == VoiceEncodingAlgorithm.Quantization4 ? SampleBitType.Bit16_4 : section.Algorithm.Value == VoiceEncodingAlgorithm.ADPCM ? SampleBitType.Bit4_ADPCM : SampleBitType.Bit5_5,
                        section.Factor.Value, section.Split.Value,
                        section.NoiseFilter.Value, section.Optimizer.Value,
                        true, null,
                        new QioConfigure(SetQio(section, section.Algorithm.Value), qio, null, true), null,
                        cancellationToken);
                        break;
                }


                // Forwards encoder percentages to the handler, which may be null, in which case
                // they are dropped.
                EventHandler<ProgressChangedEventArgs> handleProgressChanged = (sender, e) =>
                {
                    handler?.ProgressChange(e.ProgressPercentage);
                };
                encodingConfigure.ProgressChange += handleProgressChanged;
                IEncodingResult result = VoiceEncodeManager.Encode(encodingConfigure);
                encodingConfigure.ProgressChange -= handleProgressChanged;

                EncodingResult encodeResult = result as EncodingResult;

                section.Status.Value = GenerateStatus(encodeResult, StatusType.OK);
                // Size is kept only for a non-null result whose status text equals the OK text,
                // and it is SizeInWord doubled, so 1500 words give 3000. Otherwise it is 0. NY6
                // and NY7 store SizeInWord undoubled.
                section.RomSize = encodeResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodeResult.SizeInWord * 2 : 0;

                // Runs after RomSize is set so the project total includes this section's new size.
                Project.CaculateTotalRomSize();

                if (encodeResult != null)
                {
                    section.ModifySectionData(encodeResult.Info);
                    GenerateSplitHtm(encodeResult.Info, section, FileType.TXT_NX1_REPORT_FILE);
                }
            }
            catch
            {
                // Any exception from configuration or encoding marks the section Fail instead of
                // propagating. The finally block still reports 100 percent.
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }

        /// <summary>
        /// True only when NX1 QIO support is on, the algorithm is in the supported list, and either
        /// QioSignal is enabled with a nonzero value or Mark is enabled and set. Here &amp;&amp;
        /// binds tighter than ||. With Mark set and QioSignal at 0 the result is true, but the id
        /// list stays empty.
        /// </summary>
        private static bool SetQio(IGuiVoiceSection section, VoiceEncodingAlgorithm option)
        {
            return EncodeFactory.NX1_SUPPORT_QIO && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == option) && (section.QioSignal.Enabled && section.QioSignal.Value != 0 || section.Mark.Enabled && section.Mark.Value);
        }

        /// <summary>
        /// Accumulates RomSize over all sections into a long starting at 0L, so an empty project
        /// gives 0.
        /// </summary>
        public override long CalculateTotalRomSize(VoiceEncoderProject project)
        {
            return project.VoiceSection.Aggregate(0L, (current, item) => current + item.RomSize);
        }
    }
}
