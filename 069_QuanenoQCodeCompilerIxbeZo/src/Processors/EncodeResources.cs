/*
 * Encodes resource files in parallel for the build: one task per distinct voice file found on
 * disk, one per PIO configuration that has an output item, and at most one for the melody
 * database. Execute sends control to encodeFiles, which gives every task the same thread-safe
 * error collector and a progress handler carved from one MultiTaskProgressProvider. All tasks are
 * started first and then awaited together under the cancellation token. If any Start throws
 * InvalidOperationException, every task is disposed and nothing is awaited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class EncodeResources : IProcessor
    {

        #region IProcessor メンバ

        public int ProgressFactor
        {
            // Weight of this step among the processors; 99 here against 1 for ExpandLoopSteps and
            // 5 for GenerateHtml.
            get { return 99; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var ec = provider.GetService<IErrorCollect>();

            // The range 0..100 hands the whole of this processor's progress to the tasks; progress
            // may be null as the parameter default.
            encodeFiles(ec, provider, cancel, new RangeProgressHandler(progress, 0, 100));


        }

        private void encodeFiles(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            // Tasks report errors concurrently, so every collector passed on below is this
            // wrapper, not the raw service.
            ec = new ThreadSafeErrorCollect(ec);
            var progressManager = new MultiTaskProgressProvider(progress);
            var tasks = collectVoiceFileTasks(ec, provider, cancel, progressManager);
            tasks.AddRange(collectPioFileTasks(ec, provider, cancel, progressManager));
            // Null means there is no MD3 database or its file is missing; the list then holds only
            // voice and PIO tasks.
            var mdbtask = collectMelodyDatabaseTasks(ec, provider, cancel, progressManager);
            if (mdbtask != null)
                tasks.Add(mdbtask);

            // On a failed start the tasks are already disposed, so returning skips the wait
            // entirely.
            if (!StartAllTask(tasks))
                return;

            WaitAllTask(tasks, cancel);
        }

        private bool StartAllTask(List<Task> tasks)
        {
            try
            {
                foreach (var tsk in tasks)
                {
                    tsk.Start();
                }

                return true;
            }
            catch (InvalidOperationException)
            {
                foreach (var tsk in tasks)
                {
                    tsk.Dispose();
                }
                return false;
            }
        }

        private void WaitAllTask(List<Task> tasks, CancellationToken cancel)
        {
            try
            {
                // Tasks are disposed only after all have finished; a faulted task makes WaitAll
                // throw AggregateException, which is not caught here and leaves the tasks
                // undisposed.
                Task.WaitAll(tasks.ToArray(), cancel);
                for (int i = 0; i < tasks.Count; i++)
                    tasks[i].Dispose();
            }
            catch (OperationCanceledException ex)
            {
                // A cancelled wait is traced and swallowed, so Execute returns normally and the
                // tasks are left undisposed.
                System.Diagnostics.Trace.TraceInformation("resource processing cancel: " + ex.Message);
            }
        }

        private List<Task> collectVoiceFileTasks(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, MultiTaskProgressProvider progress)
        {
            var tasks = new List<Task>();
            var file_service = provider.GetService<IVoiceFileService>();
            var subdirs = new List<FileInfo>();
            foreach (var f in file_service.Items)
            {
                var finder = provider.GetService<IFindUserFileService>();

                var path_name = finder.FindUserFile(f.FileName.Text);

                if (File.Exists(path_name))
                {
                    var info = new FileInfo(path_name);
                    // Duplicates are found by full path compared without regard to case: items
                    // naming "Voice.wav" and "VOICE.WAV" that resolve to the same file give one
                    // task, built from the first item seen.
                    if (!subdirs.Any(o => string.Compare(o.FullName, info.FullName, true) == 0))
                    {
                        subdirs.Add(info);
                        var task = EncodeVoiceTask.Create(ec, provider, cancel, progress.CreateWrapperHandlerForTask(), f);

                        tasks.Add(task);
                    }
                }
            }
            return tasks;
        }

        private IEnumerable<Task> collectPioFileTasks(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, MultiTaskProgressProvider progress)
        {
            var tasks = new List<Task>();
            var service = provider.GetService<IPioService>();

            foreach (var config in service.Configs)
            {
                // This reads as "any item has output". A config with no items makes All true, so
                // that config is skipped.
                if (!config.Items.All(item => !item.HasOutput()))
                {
                    var files = service.Files;
                    // Every PIO task receives the service's complete file set together with its
                    // own config.
                    tasks.Add(EncodeTasks.EncodePioTask.Create(config, files, ec, provider, cancel, progress.CreateWrapperHandlerForTask()));
                }
            }
            return tasks;
        }

        private Task collectMelodyDatabaseTasks(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, MultiTaskProgressProvider progress)
        {
            var finder = provider.GetService<IFindUserFileService>();
            var service = provider.GetService<IMelodyDatabaseService>();
            if (service.AsMd3() == null)
                return null;
            if (!File.Exists(finder.FindUserFile(service.AsMd3().FileName)))
                return null;
            return EncodeMdbTask.Create(ec, provider, cancel, progress.CreateWrapperHandlerForTask(), service.AsMd3());
        }

        #endregion
    }
}
