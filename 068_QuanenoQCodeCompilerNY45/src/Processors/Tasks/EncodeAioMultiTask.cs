/*
 * Builds a background task that turns the output items of an AIO config into one VDX conversion
 * and reports its outcome through the progress handler. The task first matches each output item's
 * VIO label to a known VIO file and collects the resolved file paths into a multi-file source. It
 * then builds conversion settings from the option and action services, including per-pin labels.
 * Finally it runs the conversion through the resource manager. On success it records the target
 * file with the action service under the config label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;

// Encode Multi Task 에서는 Image cache를 사용하지 않을 거니까, 직접 Vio 파일 로딩 할 필요는 없음.
// 필요할 때 get 해서 그대로 convert에 

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeAioMultiTask
    {
        BuildEnvironmentOld context;
        IErrorCollect ec;
        Quaneno.Core.IProgressHandler progress;
        QCodeAioConfig source;
        IMessageProvider messageProvider;

        /// <summary>
        /// Private, so instances are only made through Create.
        /// </summary>
        private EncodeAioMultiTask(IErrorCollect ec, Quaneno.Core.IProgressHandler progress, BuildEnvironmentOld context, QCodeAioConfig config)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.source = config;
            this.messageProvider = ((IServiceProvider)context.ServiceProvider).GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns a task that has not been started, so the caller must start it; if the token is
        /// already cancelled at start, Execute never runs.
        /// </summary>
        internal static Task Create(IErrorCollect ec, Quaneno.Core.IProgressHandler progress
            , BuildEnvironmentOld context, QCodeAioConfig config)
        {
            // Read on the calling thread so that messages formatted inside the task use the same
            // culture.
            var culture = Thread.CurrentThread.CurrentCulture;

            var me = new EncodeAioMultiTask(ec, progress, context, config);

            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        private void Execute()
        {
            var vioSvc = ((IServiceProvider)context.ServiceProvider).GetService<IVioFileService>();
            var fileSvc = ((IServiceProvider)context.ServiceProvider).GetService<IFindUserFileService>();

            var src = new MultiFileSource();

            // Only items with output take part. Matching by label ignores case, and one unknown
            // label ends the whole task with a failure progress message.
            foreach (var item in source.Items.Where(item => item.HasOutput()))
            {
                string fileLabel = item.VioFile.Text;

                // Item1 of each entry is its label and Item2 holds the file name; a null result
                // means no label matched.
                var vio = vioSvc.AllVioFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);

                if (vio == null)
                {
                    // Progress goes straight to 100 here, and the creating message below is never
                    // sent for this config.
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.VDX_CONVERT_FAIL), source.Label));
                    return;
                }

                var fileName = fileSvc.FindUserFile(vio.Item2.FileName);

                // Stored under the service's own label (Item1), so its casing may differ from the
                // item text.
                src.Add(vio.Item1, fileName);
            }

            // Sent only once every output item has resolved to a file.
            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.CREATING_VDX_FILE), source.Label));

            var actionSvc = ((IServiceProvider)context.ServiceProvider).GetService<IActionService>();
            var optionSvc = ((IServiceProvider)context.ServiceProvider).GetService<IOptionService>();

            var config = new AioConvertConfig();
            config.TimebaseInUs = (int)optionSvc.Timebase;
            config.Compression = actionSvc.Compression;
            config.Resolution = actionSvc.FrameRate;
            foreach (var item in source.Items.Where(item => item.HasOutput() && item.Pin != null))
            {
                // For example, VIO text "A" and signal "S" give "A.S". The indexer overwrites, so
                // a pin named by two items keeps the later label.
                config.PinLabels[item.Pin] = item.VioFile.Text + "." + item.SignalName.Text;
            }

            // All pins known to the action service are listed, not only those that received a
            // label above.
            config.Pins.AddRange(actionSvc.Pins.Select(p => p.Name));

            var convertContext = new ConvertContext() { Provider = context.ServiceProvider, Cancel = context.CancelToken };

            var result = context.ResourceManager.ConvertOrGetResult(src, config, convertContext);

            if (result.Success)
            {
                // A successful result is read as a VdxConvertResult to get the produced file name.
                var vdx = result as VdxConvertResult;
                actionSvc.SetResultFile(source.Label, vdx.TargetFileName);
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.CREATING_VDX_DONE), source.Label));
            }
            else
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.VDX_CONVERT_FAIL), source.Label));
            }
        }
    }
}
