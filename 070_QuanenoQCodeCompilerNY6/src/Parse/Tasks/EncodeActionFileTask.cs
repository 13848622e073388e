/*
 * Builds and runs, in order, the encoding jobs for the action files and the multi and single AIO
 * configs that a parsed program refers to. Execute collects the jobs as unstarted Task objects
 * from the two builder methods. All jobs share one thread-safe wrapper around the provider's error
 * collector and one multi-task progress provider over Progress, which gives each job its own
 * handler. The jobs are then run one after another on the calling thread.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    internal class EncodeActionFileTask : IPostParsingTask
    {
        private IServiceProvider provider = null;
        private BuildEnvironment context = null;
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public EncodeActionFileTask(IServiceProvider provider, BuildEnvironment context)
        {
            this.provider = provider;
            this.context = context;
        }

        public void Execute()
        {
            // Wrapping the collector lets every encoding job report errors through the same shared
            // instance.
            var ec = new ThreadSafeErrorCollect(provider.GetService<IErrorCollect>());
            var progress = new MultiTaskProgressProvider(Progress);

            // Action-file jobs come first, then the AIO jobs, and the loop below keeps that order
            // when it runs them.
            var list = encodeActionTasks(ec, progress, provider);
            list.AddRange(encodeAioTasks(ec, progress, provider));

            foreach (var t in list)
            {
                try
                {
                    // RunSynchronously throws InvalidOperationException when a task is no longer
                    // in the Created state, for example when it has already been started or has
                    // completed. Such a task is only disposed.
                    t.RunSynchronously();
                    t.Dispose();
                }
                catch (InvalidOperationException)
                {
                    t.Dispose();
                }
            }
        }

        private List<Task> encodeActionTasks(IErrorCollect ec, MultiTaskProgressProvider progress, IServiceProvider provider)
        {
            var find = provider.GetService<IFindUserFileService>();
            var svc = provider.GetService<IActionFileService>();
            var tools = provider.GetService<IOptionService>();
            var action = provider.GetService<IActionService>();

            var list = new List<Task>();
            // A file with no file on disk gets no job. A file whose play mode has both the Fg and
            // Bg flags gets two jobs, a Vix one and then a Vdx one. A file with neither flag gets
            // none.
            foreach (var t in svc.ActionFiles)
            {
                var file = t.Item2;
                if (!File.Exists(find.FindUserFile(file.FileName)))
                    continue;

                // Frame rate, the QFPLLL option and compression come from global services, so
                // every file is encoded with the same values.
                var fr = action.FrameRate;
                var qfp = (int)tools.GetValue(OptionId.NY6_FFC_QFPLLL);
                var cmp = action.Compression;

                if (file.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Fg))
                {
                    var task = EncodeVixTask.Create(ec, progress.CreateWrapperHandlerForTask(), context, file, fr, qfp, cmp);
                    list.Add(task);
                }
                if (file.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Bg))
                {
                    var task = EncodeVdxTask.Create(ec, progress.CreateWrapperHandlerForTask(), context, file, fr, qfp, cmp);
                    list.Add(task);
                }
            }
            return list;
        }
        private IEnumerable<Task> encodeAioTasks(IErrorCollect ec, MultiTaskProgressProvider progress, IServiceProvider provider)
        {
            var list = new List<Task>();
            var aio = provider.GetService<IActionService>();

            // Multi configs are added before single ones. A multi config is skipped only when none
            // of its items has output.
            foreach (var cfg in aio.Configs.Where(cfg => aio.IsMulti(cfg)))
            {
                if (cfg.Items.All(item => !item.HasOutput()))
                    continue;

                list.Add(EncodeAioMultiTask.Create(ec, progress.CreateWrapperHandlerForTask(), context, cfg));
            }

            foreach (var cfg in aio.Configs.Where(cfg => aio.IsSingle(cfg)))
            {
                // Only the first item of a single config decides whether it is encoded. First
                // needs Items to be non-empty.
                if (!cfg.Items.First().HasOutput())
                    continue;

                list.Add(EncodeAioSingleTask.Create(ec, progress.CreateWrapperHandlerForTask(), context, cfg));
            }
            return list;
        }
    }
}
