/*
 * Converts one AIO entry into an encoded file and registers the file for one signal. Create builds
 * an unstarted Task, and Execute runs inside it. Execute finds the named source among the
 * service's known files, converts it through the resource manager with timebase, compression and
 * frame-rate settings, and picks the output whose key matches the item's signal name. On success
 * the output path is stored with IActionService under the config label. Failures are reported only
 * as progress messages, and exceptions are not caught here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeAioSingleTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        IMessageProvider messageProvider;

        QCodeAioConfig source;

        private EncodeAioSingleTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, QCodeAioConfig config)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.source = config;

            this.messageProvider = this.context.ServiceProvider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Captures the caller's culture and reapplies it inside the task body, so formatted
        /// progress messages match the caller's culture on a pool thread. The Task is returned
        /// unstarted, so the caller must start it. If context.CancelToken is already cancelled when
        /// the task is started, the body does not run.
        /// </summary>
        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, QCodeAioConfig config)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeAioSingleTask(ec, progress, context, config);


            return new Task(() => {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        private void Execute()
        {
            var vioProc = context.ServiceProvider.GetService<IVioFileService>();
            var findFile = context.ServiceProvider.GetService<IFindUserFileService>();
            // Only the first item is used; First() throws InvalidOperationException when Items is
            // empty.
            var item = source.Items.First();
            var fileLabel = item.VioFile.Text;

            // Each entry pairs a label (Item1) with a file record (Item2). The label match ignores
            // case, so "Sample" matches "SAMPLE".
            var vioFile = vioProc.AllVioFiles.FirstOrDefault(f => String.Compare(f.Item1, fileLabel, true) == 0);
            // 元ファイルが見つからない場合. 変換できなかったことは後から判明する
            if (vioFile == null)
                return;

            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeAio), source.Label));
            var resource = new SingleVioResource(findFile.FindUserFile(vioFile.Item2.FileName));
            var actionService = context.ServiceProvider.GetService<IActionService>();
            var optService = context.ServiceProvider.GetService<IOptionService>();
            // Timebase is an option value cast to int, and compression and resolution come from
            // the action service. ConvertOrGetResult receives this config alongside the resource.
            var config = new VixConvertConfig()
            {
                Timebase = (int)optService.Timebase,
                Compression = actionService.Compression,
                Resolution = actionService.FrameRate,
            };

            // すでに同一設定のvixファイルができている場合は再利用する
            var convContext = new ConvertContext { Provider = context.ServiceProvider, Cancel = context.CancelToken };
            var converted = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);

            if (!converted.Success)
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeAioFailed), source.Label));
                return;
            }

            var files = (converted as VixConvertResult).InternalFiles;
            // Looks up the converted internal file for the item's signal name, ignoring case, so
            // signal "Ch1" matches key "CH1".
            var want = files.FirstOrDefault(ent => String.Compare(item.SignalName.Text, ent.Key, true) == 0);

            // FirstOrDefault yields a pair with null key and null value when nothing matches;
            // comparing with that default detects the no-match case.
            if (want.Equals(default(KeyValuePair<string, string>)))
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeAioFailed), source.Label));
                return;
            }

            // Registers the matched file path under this config's label for later use.
            actionService.SetResultFile(source.Label, want.Value);
            progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeAio), source.Label));
        }

    }
}
