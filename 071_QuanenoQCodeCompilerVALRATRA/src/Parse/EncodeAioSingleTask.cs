/*
 * Builds a task that is not yet started and that converts the single VIO file behind an AIO
 * configuration's first item. It then records as the label's result the converted internal file
 * that matches that item's signal name. Create captures the caller's culture. Execute looks up the
 * VIO label, wraps the user file in a SingleVioResource and builds a VixConvertConfig from the
 * option and action services. It then hands both to the resource manager. Progress goes to 0 at
 * start and to 100 with a completed or error message.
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
    class EncodeAioSingleTask
    {
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IProgressHandler progress;
        private IMessageProvider messageProvider;
        private QCodeAioConfig source;

        private EncodeAioSingleTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeAioConfig config)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.source = config;

            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeAioConfig config)
        {
            // The culture is set again on the worker thread so that the formatted progress
            // messages match the caller's culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeAioSingleTask(ec, progress, context, config);

            // The task is not started here; if the cancel token fires before start, the body does
            // not run.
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
            // Only the first item is used, and an empty Items list makes First throw inside the
            // task.
            var item = source.Items.First();
            string fileLabel = item.VioFile.Text;
            // The first label that matches without regard to case is taken.
            var vioFileItem = vioFileService.AllVioFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
            if (vioFileItem == null)
            {
                // An unmatched label ends the task before any progress report and sets no result.
                return;
            }

            progress.ProgressChange(0, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Start), this.source.Label));
            var sf = new SingleVioResource(findUserFileService.FindUserFile(vioFileItem.Item2.FileName));
            var actionService = context.ServiceProvider.GetService<IActionService>();
            var optionService = context.ServiceProvider.GetService<IOptionService>();
            VixConvertConfig config = new VixConvertConfig();
            config.Timebase = optionService.Timebase;
            config.Compression = actionService.Compression;
            config.Resolution = actionService.FrameRate;
            var rc = new ConvertContext
            {
                Provider = context.ServiceProvider,
                Cancel = context.CancelToken,
            };
            var result = context.ResourceManager.ConvertOrGetResult(sf, config, rc);
            if (result.Success)
            {
                var mr = result as VixConvertResult;
                // The signal name is matched against the internal file keys without regard to
                // case, so "sig_a" matches key "SIG_A"; the matching value is the file that
                // becomes the result.
                var rs = mr.InternalFiles.FirstOrDefault(ent => string.Compare(item.SignalName.Text, ent.Key, true) == 0);
                // FirstOrDefault returns the default pair, with null key and value, when nothing
                // matches, so the comparison with default detects a missing signal and reports an
                // error.
                if (rs.Equals(default(KeyValuePair<string, string>)))
                {
                    progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Error), this.source.Label));
                    return;
                }
                actionService.SetResultFile(source.Label, rs.Value);
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Completed), this.source.Label));
                return;
            }
            else
            {
                // A failed conversion only reports the error message; no result file is set and
                // the error collector is not used.
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.EncodeAio_Error), this.source.Label));
                return;
            }
        }
    }
}
