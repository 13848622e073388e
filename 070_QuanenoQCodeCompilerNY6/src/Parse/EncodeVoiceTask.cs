/*
 * Converts one voice file on a worker task and records the converted data and sample rate for
 * later build stages. Execute first rejects file types other than V6A, V6X, WAV and V6D. It then
 * calls Encode, which asks the resource manager for a converted or cached result and stores it in
 * IConvertedResultService, keyed by the voice object. The converter reports through a handler over
 * part of this task's progress range, and start, success and failure messages bracket the run.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class EncodeVoiceTask
    {
        readonly BuildEnvironment context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IQCodeVoiceFile voice;
        readonly IMessageProvider messageProvider;

        EncodeVoiceTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeVoiceFile voice)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.voice = voice;

            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeVoiceFile voice)
        {
            // The creating thread's culture is reapplied inside the task, so formatted messages
            // follow the caller's locale.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVoiceTask(ec, progress, context, voice);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        public void Execute()
        {
            // An unsupported type records VOICE_ILLEGAL_SEQUENCE and forces the sample rate to
            // 8000. Execute then returns before any progress message, so the task reports neither
            // a start nor a completion for that file.
            if (!CheckFileType()) return;

            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VOICE_START), voice.FileName.Text));
            if (Encode())
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VOICE_SUCCESS), voice.FileName.Text));
            }
            else
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VOICE_FAILED), voice.FileName.Text));
            }
        }

        bool CheckFileType()
        {
            switch (voice.FileType)
            {
                case QCodeVoiceFileType.V6A:
                case QCodeVoiceFileType.V6X:
                case QCodeVoiceFileType.WAV:
                case QCodeVoiceFileType.V6D:
                    return true;
                default:
                    ec.Add(voice.Location, QCodeErrorId.VOICE_ILLEGAL_SEQUENCE, Path.GetFileName(voice.FileName.Text), "unknown file format");
                    voice.SampleRate = 8000;
                    return false;
            }
        }

        bool Encode()
        {
            // This check sits before the try block, so a cancellation here propagates out of
            // Execute instead of being recorded as a conversion error.
            context.CancelToken.ThrowIfCancellationRequested();

            var provider = context.ServiceProvider;
            var logger = provider.GetService<IMessageProvider>();
            var res = VoiceUtils.GetResource(voice, context);
            var config = VoiceUtils.GetConvertConfig(voice);
            // The converter reports through a handler built over the 1–90 range of this task's
            // progress, while this method itself sets 0 and 100.
            var progressRange = new RangeProgressHandler(progress, 1, 90);
            var cctx = new ConvertContext { Provider = provider, Cancel = context.CancelToken, Progress = progressRange };

            progress.ProgressChange(0);
            try
            {
                var result = context.ResourceManager.ConvertOrGetResult(res, config, cctx);
                if (!result.Success)
                {
                    ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text);
                    progress.ProgressChange(100);
                }
                else
                {
                    // The converted info is stored under the voice object itself, so later lookups
                    // must use that same instance.
                    provider.GetService<IConvertedResultService>()[voice] = result.ToConvertedInfo();
                    // The sample rate is copied back only from a Wav2V6xConvertResult or a
                    // V6xConvertResult; any other result type leaves the voice's rate unchanged.
                    if (result is Wav2V6xConvertResult)
                    {
                        var w = result as Wav2V6xConvertResult;
                        if (voice.SampleRate != w.SampleRate) voice.SampleRate = w.SampleRate;
                    }
                    else if (result is V6xConvertResult)
                    {
                        var v = result as V6xConvertResult;
                        if (voice.SampleRate != v.SampleRate) voice.SampleRate = v.SampleRate;
                    }
                    progress.ProgressChange(100);
                }
                return result.Success;
            }
            catch
            {
                // Any exception from the conversion, including a cancellation during it, is
                // recorded as CONVERSION_FAILED and returned as failure rather than rethrown.
                ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text);
                return false;
            }
        }
    }
}
