using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Resources;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Parse
{
    /// <summary>
    /// Wraps the conversion of one voice file as a task. It records the converted info and carries
    /// the sample rate the conversion found back onto the voice.
    /// </summary>
    class EncodeVoiceTask
    {
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IProgressHandler progress;
        private readonly IQCodeVoiceFile voice;
        private readonly IMessageProvider messageProvider;

        private EncodeVoiceTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeVoiceFile voice)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.voice = voice;
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted task bound to the build's cancel token. The caller's culture is
        /// reapplied on the worker thread so messages are formatted the same way.
        /// </summary>
        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeVoiceFile voice)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVoiceTask(ec, progress, context, voice);
            return new Task(new System.Action(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }), context.CancelToken);
        }

        private void Execute()
        {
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

        private bool Encode()
        {
            context.CancelToken.ThrowIfCancellationRequested();

            var provider = context.ServiceProvider;
            var cctx = new ConvertContext
            {
                Provider = provider,
                Cancel = context.CancelToken,
                Progress = new RangeProgressHandler(progress, 1, 90),
            };
            try
            {
                var result = context.ResourceManager.ConvertOrGetResult(voice.GetResource(context), getConvertConfig(), cctx);
                if (!result.Success)
                {
                    ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text);
                    return false;
                }

                // The converted info is stored only on success, keyed by the voice.
                provider.GetService<IConvertedResultService>()[voice] = result.ToConvertedInfo(provider);
                if (result is Wav2V7xConvertResult)
                    voice.SampleRate = (result as Wav2V7xConvertResult).SampleRate;
                else if (result is V7xConvertResult)
                    voice.SampleRate = (result as V7xConvertResult).SampleRate;
                else if (result is NywConvertResult)
                    voice.SampleRate = (result as NywConvertResult).SampleRate;
                return true;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                ec.Add(voice.Location, QCodeErrorId.CONVERSION_FAILED, voice.FileName.Text);
                return false;
            }
        }

        /// <summary>
        /// The script's factor, interpolation (noise filter) and noise filter EQ settings go into
        /// the config; a setting not given keeps the config default.
        /// </summary>
        private ResourceConvertConfig getConvertConfig()
        {
            if (voice is QCodeVnxFile)
            {
                return new V7xConvertConfig();
            }

            var config = voice is QCodeNywFile ? new NywConvertConfig { EnableSplit = voice.EnableSplit } : new Wav2V7xConvertConfig();
            if (voice.Factor != null)
                config.Factor = voice.FactorValue;
            if (voice.Interpolation != null)
                config.NoiseFilter = voice.Interpolation.Value;
            if (voice.NoiseFilterEq != null)
                config.Optimizer = (NoiseFilterEqOptimizerType)voice.NoiseFilterEq.Value;
            return config;
        }
    }
}
