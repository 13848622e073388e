/*
 * Locates the voice's file and builds a resource and convert config from its file type. It then
 * hands both to the resource converter service and records the converted info. Create wraps
 * Execute in an unstarted task. Execute reports progress 0 first and 100 when the conversion
 * succeeds or fails. Failures go to the error collector at the voice's location rather than being
 * thrown. Cancellation is the exception: it propagates out of the task. On success the info is
 * stored under the voice label, and the sample rate and ROM size found are written back onto the
 * voice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks
{
    /// <summary>
    /// Converts one voice file as a task: a WAV or NYW voice is encoded into V5px, a Telrevan
    /// voice with its QIO syncs, an encoded V5px file is taken as it is. The converted info is
    /// recorded under the voice's label and the sample rate found is carried back onto the voice.
    /// </summary>
    internal class EncodeVoiceTask
    {
        private readonly IErrorCollect ec;
        private readonly IServiceProvider provider;
        private readonly CancellationToken cancel;
        private readonly IProgressHandler progress;
        private readonly IQCodeVoiceFile voice;
        private readonly IMessageProvider messageProvider;

        private EncodeVoiceTask(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, IQCodeVoiceFile voice)
        {
            this.ec = ec;
            this.provider = provider;
            this.cancel = cancel;
            // A null handler is replaced so later progress calls need no null checks.
            this.progress = progress ?? new NullProgressHandler();
            this.voice = voice;
            // Resolved once here, so the provider must already hold an IMessageProvider when the
            // task is created.
            this.messageProvider = provider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted task bound to the build's cancel token; the caller's culture is
        /// reapplied on the worker thread so messages are formatted the same way.
        /// </summary>
        public static Task Create(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, IQCodeVoiceFile voice)
        {
            // Captured on the calling thread, because the task body may run on any thread the
            // scheduler picks.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVoiceTask(ec, provider, cancel, progress, voice);
            // The task is returned unstarted and the caller must start it. If the token is already
            // canceled when it starts, Execute never runs.
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, cancel);
        }

        private string message(QCodeLogId id)
        {
            // The message template takes the voice file name as its only argument.
            return string.Format(messageProvider.GetMessage(id), voice.FileName.Text);
        }

        private void Execute()
        {
            var path = provider.GetService<IFindUserFileService>().FindUserFile(voice.FileName.Text);
            Quaneno.Resources.Resource res;
            ResourceConvertConfig config;
            // An unrecognized file type reports one error and returns before any progress is
            // shown.
            if (!createRequest(path, out res, out config))
            {
                ec.Add(voice.Location, QCodeErrorId.VOICE_ILLEGAL_SEQUENCE, Path.GetFileName(voice.FileName.Text), "unknown file format");
                return;
            }

            progress.ProgressChange(0, message(QCodeLogId.ENCODE_VOICE_START));
            // A cancel throws OperationCanceledException here, which ends the task as canceled.
            cancel.ThrowIfCancellationRequested();

            // The converter gets progress range 1 to 90, leaving 0 and 100 to this method's start
            // and end messages.
            var cctx = new ConvertContext { Provider = provider, Cancel = cancel, Progress = new RangeProgressHandler(progress, 1, 90) };
            try
            {
                var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(res, config, cctx);
                // A null result is handled the same way as an unsuccessful one.
                if (result == null || !result.Success)
                {
                    ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text);
                    // Only IxbeZo results carry detail messages. Each one is added as a separate
                    // error after the general failure.
                    var failed = result as AbstractIxbeZoResourceConvertResult;
                    if (failed != null)
                    {
                        foreach (var m in failed.ErrorMessages)
                            ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, m);
                    }
                    progress.ProgressChange(100, message(QCodeLogId.ENCODE_VOICE_FAILED));
                    return;
                }

                var info = result.ToConvertedInfo();
                // The info is stored even when info.Ok is false, since Set runs before the Ok
                // checks below.
                provider.GetService<IConvertedResultService>().Set(voice.Label, info);
                int sampleRate = 0, romSize = 0;
                // Other info types leave both values at 0, so the voice is not updated.
                if (info is SingleTargetVoiceInfo)
                {
                    sampleRate = ((SingleTargetVoiceInfo)info).SampleRate;
                    romSize = ((SingleTargetVoiceInfo)info).RomSizeInByte;
                }
                else if (info is MultipleTargetVoiceInfo)
                {
                    sampleRate = ((MultipleTargetVoiceInfo)info).SampleRate;
                    romSize = ((MultipleTargetVoiceInfo)info).RomSizeInByte;
                }
                // Written only for a good result with a positive rate. For example, info 16000 and
                // voice 0 sets the voice to 16000.
                if (info.Ok && sampleRate > 0 && voice.SampleRate != sampleRate)
                    voice.SampleRate = sampleRate;
                if (info.Ok && romSize > 0)
                    voice.RomSizeInByte = romSize;
                progress.ProgressChange(100, message(QCodeLogId.ENCODE_VOICE_SUCCESS));
            }
            catch (OperationCanceledException)
            {
                // Rethrown so a cancel is not recorded as a conversion error by the catch below.
                throw;
            }
            catch (Exception err)
            {
                // Any other exception becomes a conversion error carrying its message, so one bad
                // voice does not fault the task.
                ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text + ": " + err.Message);
                progress.ProgressChange(100, message(QCodeLogId.ENCODE_VOICE_FAILED));
            }
        }

        /// <summary>
        /// The resource and config of the voice by its file type; false for a type the IxbeZo
        /// encoder does not take.
        /// </summary>
        private bool createRequest(string path, out Quaneno.Resources.Resource res, out ResourceConvertConfig config)
        {
            // When unset, marks default to false, the noise filter to true and the optimizer to 0.
            var marks = voice.EnableMarks != null && voice.EnableMarks.Value;
            var noiseFilter = voice.Interpolation == null || voice.Interpolation.Value;
            var optimizer = voice.NoiseFilterEq == null ? 0 : voice.NoiseFilterEq.Value;
            switch (voice.FileType)
            {
                case QCodeVoiceFileType.WAV:
                    res = new SingleWavResource(path);
                    config = new Wav2V5pxConvertConfig { Factor = voice.FactorValue, NoiseFilter = noiseFilter, Optimizer = optimizer, EnableMarks = marks };
                    return true;
                case QCodeVoiceFileType.NYW:
                    res = new SingleNywResource(path);
                    config = new NywConvertConfig { Factor = voice.FactorValue, NoiseFilter = noiseFilter, Optimizer = optimizer, EnableMarks = marks, EnableSplit = voice.EnableSplit };
                    return true;
                case QCodeVoiceFileType.TELREVAN:
                    res = new SingleTelrevanResource(path);
                    config = telrevanConfig();
                    return true;
                // A VnX file is taken as already encoded and gets an empty config.
                case QCodeVoiceFileType.VnX:
                    res = new V5pxSource(path);
                    config = new V5pxConvertConfig();
                    return true;
                default:
                    // Both out values are null whenever false is returned.
                    res = null;
                    config = null;
                    return false;
            }
        }

        /// <summary>
        /// The QIO channels the program drives: the software QIO pins (their QIO index) on their
        /// ports, and the hardware PWM pins in order; wave marks are kept when a wave mark state
        /// uses them.
        /// </summary>
        private Telrevan2V5pxConvertConfig telrevanConfig()
        {
            var config = new Telrevan2V5pxConvertConfig { Factor = voice.FactorValue };
            var qio = provider.GetService<IQioService>();
            // Materialized so MQIOPins is enumerated once for the two queries below.
            var swPins = qio.MQIOPins.ToList();
            // Pins with no QIO index (negative) are dropped, duplicates merged and the rest
            // sorted. For example, indices 3, 1, -1, 3 give [1, 3].
            config.UsedSwChannels = swPins.Select(p => qio.GetQioIndexOn(p)).Where(i => i >= 0).Distinct().OrderBy(i => i).ToList();
            // At least 1 even with no software pins.
            config.SwPortCount = Math.Max(1, swPins.Select(p => p.Port).Distinct().Count());
            // Hardware channels are simply 0 to n-1. For example, three PWM pins give [0, 1, 2].
            config.UsedHwChannels = Enumerable.Range(0, qio.HwPwmPins.Count()).ToList();
            // Wave marks are required as soon as any wave mark item exists.
            config.RequireWavemarks = provider.GetService<IWavMarkService>().Items.Any();
            try
            {
                var clock = provider.GetService<IOptionService>().Clock;
                // A zero or negative clock keeps the config's default.
                if (clock > 0) config.ClockInMhz = clock;
            }
            catch (Exception)
            {
                // No clock set: the default clock stays.
            }
            return config;
        }
    }
}
