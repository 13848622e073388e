/*
 * Encodes one NY6 voice section. EncodeAction builds a single NY6 configuration from the section
 * and runs VoiceEncodeManager.Encode, forwarding progress to the handler. It then writes status,
 * ROM size, section data and the NY6 report back onto the section. There is no ramp up/down pass.
 */
using Quaneno.ActionConverter.Action;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.VoiceEncoder.Core.Factory;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using static Quaneno.VoiceEncoder.Core.Factory.OptionFactory;

namespace Quaneno.VoiceEncoder.Core
{
    internal class NY6EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler) { }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                // Stays null when no QIO signal is set, which leaves QIO off. A list is built only
                // for an enabled, nonzero count.
                List<int> qio = null;
                if (section.QioSignal.Enabled && section.QioSignal.Value != 0)
                {
                    qio = new List<int>();

                    for (int id = 0; id < section.QioSignal.Value; id++)
                    {
                        qio.Add(id);
                    }
                }

                // QIO is on only when a list was built. Unlike NX1, the QioConfigure ends in
                // false. The configuration also gets an NY6QuickIOToVisioConverter and an output
                // stream provider rooted at the section path.
                NY6EncodingConfigure encodingConfigure = new NY6EncodingConfigure(section.Path.Value, section.Factor.Value, section.Split.Value,
                    section.NoiseFilter.Value, section.Optimizer.Value, true,
                    new QioConfigure(qio != null, qio, null, false), new NY6QuickIOToVisioConverter(),
                    new DirectoryFileOutputStreamProvider(section.Path.Value),
                    cancellationToken);

                // The handler may be null, in which case percentages are dropped.
                EventHandler<ProgressChangedEventArgs> handleProgressChanged = (sender, e) =>
                {
                    handler?.ProgressChange(e.ProgressPercentage);
                };
                encodingConfigure.ProgressChange += handleProgressChanged;
                IEncodingResult result = VoiceEncodeManager.Encode(encodingConfigure);
                encodingConfigure.ProgressChange -= handleProgressChanged;

                EncodingResult encodeResult = result as EncodingResult;

                section.Status.Value = GenerateStatus(encodeResult, StatusType.OK);
                // Unlike NX1, SizeInWord is stored as is, not doubled; a null or non-OK result
                // gives 0. The project total is recalculated right after.
                section.RomSize = encodeResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodeResult.SizeInWord : 0;

                Project.CaculateTotalRomSize();

                if (encodeResult != null)
                {
                    section.ModifySectionData(encodeResult.Info);
                    GenerateSplitHtm(encodeResult.Info, section, FileType.TXT_NY6_REPORT_FILE);
                }
            }
            catch
            {
                // Any exception marks the section Fail rather than propagating, and progress still
                // ends at 100 in finally.
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }
    }
}
