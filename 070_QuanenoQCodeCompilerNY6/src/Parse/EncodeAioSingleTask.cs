/*
 * Converts the first item of an AIO configuration on its own and records the file of one named
 * signal from the conversion output. Create returns an unstarted Task, cancellable through the
 * build's token, that restores the caller's culture and runs Execute. Execute looks up the item's
 * registered action file and reports the start. It then converts that single file with settings
 * from the option and action services and picks the internal file whose key matches the item's
 * signal name. A missing registration, a failed conversion or a missing signal each end the run
 * with a 100 percent failure report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Action;
using Quaneno.Audio;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY6.Parse {
    class EncodeAioSingleTask{
        private EncodeAioSingleTask(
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
            CultureInfo capturedCulture = Thread.CurrentThread.CurrentCulture;
            EncodeAioSingleTask me = new EncodeAioSingleTask(ec, progress, context, config);
            return new Task(() => {
                Thread.CurrentThread.CurrentCulture = capturedCulture;
                me.Execute();
            }, context.CancelToken);
        }

        private void Execute() {
            IActionFileService actFileManager = context.ServiceProvider.GetService<IActionFileService>();
            IFindUserFileService finder = context.ServiceProvider.GetService<IFindUserFileService>();

            // Only the first item is used, and it is not checked with HasOutput. Items must hold
            // at least one entry, because First throws on an empty sequence.
            QCodeAioConfigItem item = source.Items.First();
            string fileLabel = item.VioFile.Text;
            var registedFileEntry = actFileManager.ActionFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
            // An unregistered action file ends the task with a failure progress report.
            if (registedFileEntry == null) {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.FAIL_AIO_CONVERT_N), source.Label));
                return;
            }


            // The start report is sent only after the file lookup succeeds, so an unregistered
            // file produces a failure report with no start report before it.
            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.STARTING_AIO_CONVERT_N),source.Label));
            SingleVioResource vioResource = new SingleVioResource(finder.FindUserFile(registedFileEntry.Item2.FileName));

            var actService = context.ServiceProvider.GetService<IActionService>();
            var option = context.ServiceProvider.GetService<IOptionService>();

            VixConvertConfig vdxConfig = new VixConvertConfig();
            // Unlike the multi-item task, this config takes the timebase through Timebase and
            // carries no pin labels or pin list.
            vdxConfig.Timebase = (int)option.GetValue(OptionId.Timebase);
            vdxConfig.Compression = actService.Compression;
            vdxConfig.Resolution = actService.FrameRate;

            var convertContext = new ConvertContext() { Provider =  context.ServiceProvider,Cancel = context.CancelToken };
            IResourceConvertResult result = context.ResourceManager.ConvertOrGetResult(vioResource, vdxConfig, convertContext);
            if (result.Success) {
                var vdxResult = result as VixConvertResult;
                // The signal name is matched against the keys of the conversion's internal files,
                // ignoring case; for example SignalName "led1" matches the key "LED1", and that
                // entry's value becomes the result file.
                var signalEntry = vdxResult.InternalFiles.FirstOrDefault(ent => string.Compare(item.SignalName.Text,ent.Key,true) == 0);
                // FirstOrDefault over key/value pairs yields a pair with a null key and value when
                // nothing matches, so comparing with the default pair detects a missing signal.
                if(signalEntry.Equals(default(KeyValuePair<string,string>))) {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.FAIL_AIO_CONVERT_N), source.Label));
                    return;
                }
                actService.SetResultFile(source.Label, signalEntry.Value );
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.SUCCESS_AIO_CONVERT_N),source.Label));
            }
            else {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.FAIL_AIO_CONVERT_N), source.Label));
            }
        }
    }
}
