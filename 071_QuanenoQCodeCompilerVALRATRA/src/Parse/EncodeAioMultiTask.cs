/*
 * Builds a task that is not yet started and that converts the VIO files behind one AIO
 * configuration's output items into one combined resource, then records the produced file as the
 * label's result. Create captures the caller's culture and a new instance. Execute runs on the
 * task's thread in three steps. It resolves each output item's VIO label to a user file. It builds
 * an AioConvertConfig from the option and action services. It then passes both to the resource
 * manager for conversion. Progress goes to 0 at start and to 100 with a completed or error
 * message, each formatted with the configuration's label.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode;
using Quaneno.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Parse
{
    class EncodeAioMultiTask
    {
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IProgressHandler progress;

        private IMessageProvider messageProvider;

        private QCodeAioConfig source;

        private EncodeAioMultiTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeAioConfig config)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.source = config;

            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeAioConfig config)
        {
            // The culture is read on the calling thread and set again inside the task body, so
            // messages formatted on the worker thread use the caller's culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeAioMultiTask(ec, progress, context, config);

            // The task is built but not started, so the caller must start or schedule it. Because
            // the cancel token is given to the Task constructor, a cancellation before start keeps
            // the body from running.
            var task = new Task(new System.Action(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }), context.CancelToken);
            return task;
        }


        private void Execute()
        {
            var vioFileService = context.ServiceProvider.GetService<IVioFileService>();
            var findUserFileService = context.ServiceProvider.GetService<IFindUserFileService>();
            MultiFileSource cs = new MultiFileSource();
            // Items without output are skipped here, and they are skipped again when pin labels
            // are collected below.
            foreach (var item in source.Items.Where(item => item.HasOutput()))
            {
                string fileLabel = item.VioFile.Text;
                // Labels match without regard to case, so "Vio1" finds an entry registered as
                // "VIO1"; the first match wins.
                var vioFileItem = vioFileService.AllVioFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
                if (vioFileItem == null)
                {
                    // One unmatched label ends the task before any progress report, and no result
                    // file is set for this label.
                    return;
                }
                var userFile = findUserFileService.FindUserFile(vioFileItem.Item2.FileName);
                cs.Add(vioFileItem.Item1, userFile);
            }

            progress.ProgressChange(0, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Start), this.source.Label));
            var actionService = context.ServiceProvider.GetService<IActionService>();
            var optionService = context.ServiceProvider.GetService<IOptionService>();
            AioConvertConfig config = new AioConvertConfig();
            config.TimebaseInUs = optionService.Timebase;
            config.Compression = actionService.Compression;
            config.Resolution = actionService.FrameRate;

            foreach (var item in source.Items.Where(item => item.HasOutput() && item.Pin != null))
            {
                // Each key is a pin and each value joins the VIO label and signal name with a dot,
                // e.g. "Vio1.Sig"; when two items share a pin, the later item's label is kept.
                config.PinLabels[item.Pin] = item.VioFile.Text + "." + item.SignalName.Text;
            }

            // Every pin the action service reports is listed, whether or not an item labels it.
            config.Pins.AddRange(actionService.Pins.Select(p => p.Name));
            var rc = new ConvertContext
            {
                Provider = context.ServiceProvider,
                Cancel = context.CancelToken,
            };
            var result = context.ResourceManager.ConvertOrGetResult(cs, config, rc);
            if (result.Success)
            {
                // A successful result is taken to be a VdxConvertResult, and its target file
                // becomes the result for this label.
                var mr = result as VdxConvertResult;
                actionService.SetResultFile(source.Label, mr.TargetFileName);
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Completed), this.source.Label));
                return;
            }
            else
            {
                // A failed conversion only reports the error message at 100; nothing is added to
                // the error collector and no result file is set.
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Error), this.source.Label));
                return;
            }
        }
    }
}
