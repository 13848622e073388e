/*
 * Wraps the conversion of one PwmConfig in an unstarted Task. The task resolves the path of every
 * action file and builds a convert config from the PWM IO service's mode, the config's items and a
 * sample interval, then runs the resource converter over all the files. On success the output file
 * is recorded for the config, and the service's delta time and marker number are raised to the
 * largest value seen. Failures go to the shared IErrorCollect and end progress at 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks
{
    /// <summary>
    /// Converts one PWM IO config as a task: the signals of its pins are taken from the action
    /// files and turned into the PWM IO data table of the kernel. The table file is recorded for
    /// the config, and the largest delta time and marker number go to the PWM IO service.
    /// </summary>
    internal class EncodePioTask
    {
        private readonly PwmConfig config;
        private readonly IDictionary<string, QCodeActionFile> files;
        private readonly IErrorCollect ec;
        private readonly IServiceProvider provider;
        private readonly CancellationToken cancel;
        private readonly IProgressHandler progress;
        private readonly IMessageProvider messageProvider;

        /// <summary>
        /// Static, so all PIO tasks running in parallel update the PWM IO service one at a time.
        /// </summary>
        private static readonly object resultLock = new object();

        private EncodePioTask(PwmConfig config, IDictionary<string, QCodeActionFile> files, IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            this.config = config;
            this.files = files;
            this.ec = ec;
            this.provider = provider;
            this.cancel = cancel;
            this.progress = progress ?? new NullProgressHandler();
            this.messageProvider = provider.GetService<IMessageProvider>();
        }

        public static Task Create(PwmConfig config, IDictionary<string, QCodeActionFile> files, IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            // Culture of the creating thread, reapplied on the worker so message formatting
            // matches; the task is not started here.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodePioTask(config, files, ec, provider, cancel, progress);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, cancel);
        }

        private string message(QCodeLogId id)
        {
            return string.Format(messageProvider.GetMessage(id), config.Label);
        }

        private void Execute()
        {
            progress.ProgressChange(0, message(QCodeLogId.ENCODE_PIO_START));
            cancel.ThrowIfCancellationRequested();

            var pio = provider.GetService<IPioService>();
            var finder = provider.GetService<IFindUserFileService>();

            // The action files the config may take signals from, by label.
            var source = new PioMultiFileSource();
            // Each file is added under its dictionary key, with the path found by the user file
            // service.
            foreach (var f in files)
            {
                source.Add(f.Key, finder.FindUserFile(f.Value.FileName));
            }

            var pioConfig = new PioConvertConfig { Mode = pio.ConvertMode };
            // Items without an output are written as "X", so the list keeps one entry per config
            // item, in the same positions.
            pioConfig.Items.AddRange(config.Items.Select(i => i.HasOutput() ? i.ToString() : "X"));
            // The kernel samples the PWM IO data at its refresh interval, or at the time base.
            var interval = pio.RefreshIntervalInUs;
            // Example: a refresh interval of 0 with a time base of 125 gives 125; if both are 0 or
            // less, the convert config keeps its default.
            if (interval <= 0) interval = provider.GetService<IOptionService>().TimebaseInUs;
            if (interval > 0) pioConfig.SampleIntervalInUs = interval;

            var cctx = new ConvertContext { Provider = provider, Cancel = cancel, Progress = new RangeProgressHandler(progress, 1, 90) };
            try
            {
                var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(source, pioConfig, cctx) as PioConvertResult;
                // A null or unsuccessful result first reports the config label, then each
                // converter message.
                if (result == null || !result.Success)
                {
                    ec.Add(config.Location, QCodeErrorId.CONVERSION_FAILED, config.Label);
                    if (result != null)
                    {
                        foreach (var m in result.ErrorMessages)
                            ec.Add(config.Location, QCodeErrorId.CONVERSION_FAILED, m);
                    }
                    progress.ProgressChange(100, message(QCodeLogId.ENCODE_PIO_FAIL));
                    return;
                }

                lock (resultLock)
                {
                    pio.SetConvertedFile(config, result.OutputFileName);
                    // Values are only raised, never lowered: after configs with delta times of 500
                    // and 250, in either order, the service holds 500.
                    if (result.DeltaTimeInUs > pio.DeltaTimeInUs) pio.SetDeltaTimeInUs(result.DeltaTimeInUs);
                    if (result.MaxMarkNumber > pio.MaxMarkNumber) pio.SetMaxMarkNumber(result.MaxMarkNumber);
                }
                progress.ProgressChange(100, message(QCodeLogId.ENCODE_PIO_COMPLETED));
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that a cancelled conversion ends the task as cancelled, not as a
                // recorded error.
                throw;
            }
            catch (Exception err)
            {
                ec.Add(config.Location, QCodeErrorId.CONVERSION_FAILED, config.Label + ": " + err.Message);
                progress.ProgressChange(100, message(QCodeLogId.ENCODE_PIO_FAIL));
            }
        }
    }
}
