/*
 * Converts the output items of one AIO configuration into a single combined resource as a
 * background task. Create builds an instance and returns an unstarted Task that runs Execute, so
 * the caller must start it. Execute first resolves every output item to a registered action file
 * and its user file path. It then reports the start, builds the conversion settings from the
 * option and action services, and hands both to the resource manager. Progress reports bracket the
 * run: 0 at the start and 100 on success or failure, each message carrying the configuration
 * label.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Action;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY6.Parse {
    class EncodeAioMultiTask {
        private EncodeAioMultiTask(
            IErrorCollect ec,
            Quaneno.Core.IProgressHandler progress,
            BuildEnvironment context,
            QCodeAioConfig config) {

            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.source = config;
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IProgressHandler progress;
        private IMessageProvider messageProvider;
        private QCodeAioConfig source;

        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeAioConfig config) {
            // The culture is read on the calling thread and set again inside the task, because the
            // task may run on a pool thread with a different culture; formatted messages then
            // follow the caller's culture.
            CultureInfo capturedCulture = Thread.CurrentThread.CurrentCulture;
            EncodeAioMultiTask me = new EncodeAioMultiTask(ec, progress, context, config);
            // Passing the build's cancel token means that a token cancelled before the task starts
            // keeps it from running at all.
            return new Task(() => {
                Thread.CurrentThread.CurrentCulture = capturedCulture;
                me.Execute();
            }, context.CancelToken);
        }

        private void Execute() {
            IActionFileService actFileManager = context.ServiceProvider.GetService<IActionFileService>();
            IFindUserFileService finder = context.ServiceProvider.GetService<IFindUserFileService>();
            MultiFileSource mfs = new MultiFileSource();

            // Every output item must resolve before anything is converted. The lookup compares the
            // item's file label with the registered labels, ignoring case, and the registered
            // label, not the item's text, becomes the key in the multi-file source.
            foreach (var item in source.Items.Where(item=>item.HasOutput())) {
                string fileLabel = item.VioFile.Text;
                var registedFileEntry = actFileManager.ActionFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
                // An unregistered file ends the whole conversion with a failure progress
                // report.
                if (registedFileEntry == null) {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.FAIL_AIO_CONVERT_N), source.Label));
                    return;
                }
                var targetFile = finder.FindUserFile(registedFileEntry.Item2.FileName);
                mfs.Add(registedFileEntry.Item1, targetFile);
            }

            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.STARTING_AIO_CONVERT_N),source.Label));

            var actService = context.ServiceProvider.GetService<IActionService>();
            var option = context.ServiceProvider.GetService<IOptionService>();

            AioConvertConfig vdxConfig = new AioConvertConfig();
            vdxConfig.TimebaseInUs = (int)option.GetValue(OptionId.Timebase);
            vdxConfig.Compression = actService.Compression;
            vdxConfig.Resolution = actService.FrameRate;

            foreach (var item in source.Items.Where(item => item.HasOutput() && item.Pin != null))
            {
                // Each pin gets a label made of the file label and the signal name joined by a
                // dot; for example VioFile "Dance" and SignalName "LED1" give "Dance.LED1". A
                // later item on the same pin overwrites an earlier one.
                vdxConfig.PinLabels[item.Pin] = item.VioFile.Text + "." + item.SignalName.Text;
            }

            vdxConfig.Pins.AddRange(actService.Pins.Select(p => p.Name));

            var convertContext = new ConvertContext() { Provider =  context.ServiceProvider,Cancel = context.CancelToken };
            IResourceConvertResult result = context.ResourceManager.ConvertOrGetResult(mfs, vdxConfig, convertContext);
            if (result.Success) {
                var vdxResult = result as VdxConvertResult;
                // The success result is cast to VdxConvertResult so that its target file can be
                // recorded in the action service under the configuration label.
                actService.SetResultFile(source.Label, vdxResult.TargetFileName);
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.SUCCESS_AIO_CONVERT_N),source.Label));
            }
            else {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.FAIL_AIO_CONVERT_N), source.Label));
            }
        }
    }
}
