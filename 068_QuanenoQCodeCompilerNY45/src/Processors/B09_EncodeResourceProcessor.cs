/*
 * Encodes the program's voice, instrument and action resources as tasks. startAllResourceProcess
 * creates the tasks, starts the voice and instrument ones in parallel, then runs each action task
 * in turn on the current thread and returns the started tasks. Execute then waits for those with
 * the build's cancel token. Every task reports through thread-safe wrappers around one shared
 * error collector and one progress handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Audio;
using System.IO;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Tasks;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B09_EncodeResourceProcessor : IProcessor
    {
        private IResourceFactory _resourceFactory;

        public int ProgressWeight { get { return 80; } }
        public B09_EncodeResourceProcessor(IResourceFactory resourceFactory)
        {
            _resourceFactory = resourceFactory;
        }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // A null list means a task could not be started, and the step ends without waiting.
            List<Task> waitList = startAllResourceProcess(prog, prog.Context, progress);

            if (waitList == null)
            {
                return;
            }

            // Waiting honours the build's cancel token; a cancellation ends the wait without an
            // error.
            WaitAllTask(waitList.ToArray(), prog.Context.CancelToken);
        }

        /// <summary>
        /// 한방에 다volume file, voice file fx file등을 Task로 만들어 start
        /// </summary>
        /// <param name="prog"></param>
        /// <param name="context"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private List<Task> startAllResourceProcess(QCodeProgramOld prog, BuildEnvironmentOld context, IProgressHandler p)
        {
            List<Task> waitList = new List<Task>();
            IErrorCollect collect = context.ServiceProvider.GetService<IErrorCollect>();
            IFindUserFileService find = context.ServiceProvider.GetService<IFindUserFileService>();
            // Created with a maximum of 0 because the task count is known only later; Max is set
            // once every task exists and before any task starts.
            IncrementProgressHandler iph = new IncrementProgressHandler(p, 0);
            collect = new ThreadSafeErrorCollect(collect);
            IProgressHandler handler = new ThreadSafeProgressHandler(iph);
            // ready voice file tasks:
            List<FileInfo> filelist = new List<FileInfo>();
            // A voice file whose resolved path does not exist gets no task and is skipped without
            // an error here.
            foreach (var kvp in prog.VoiceFiles)
            {
                string voiceFilePath = find.FindUserFile(kvp.Value.FileName.Text);
                if (File.Exists(voiceFilePath))
                {
                    FileInfo info = new FileInfo(voiceFilePath);

                    bool exist = filelist.Any(o => string.Compare(o.FullName, info.FullName, true) == 0);

                    if (!exist)
                        waitList.Add(EncodeVoiceTask.Create(collect, handler, context, _resourceFactory, kvp.Value));
                }
            }
            // ready instrument file tasks
            filelist.Clear();
            foreach (var kvp in prog.InstrumentFiles)
            {
                IQCodeInstrumentFile file = kvp.Value;
                string path = find.FindUserFile(file.FileName);
                if (File.Exists(path))
                {
                    FileInfo info = new FileInfo(path);

                    bool exist = filelist.Any(o => string.Compare(o.FullName, info.FullName, true) == 0);

                    if (!exist)
                        waitList.Add(EncodeInstrumentTask.Create(collect, handler, context, _resourceFactory, file));
                }
            }

            List<Task> postWaitList = new List<Task>();
            // An action file gets both a VIX and a VDX task when its play mode has both the
            // QAAction and SimpleAction flags, and no task when it has neither.
            foreach (var kvp in prog.ActionFiles)
            {
                QCodeActionFile file = kvp.Value;
                if (File.Exists(find.FindUserFile(file.FileName)))
                {
                    if (file.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.QAAction))
                    {
                        Task tVoice = EncodeVixTask.Create(collect, handler, context, _resourceFactory, file);
                        postWaitList.Add(tVoice);
                    }
                    if (file.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.SimpleAction))
                    {
                        Task tVoice = EncodeVdxTask.Create(collect, handler, context, _resourceFactory, file);
                        postWaitList.Add(tVoice);
                    }
                }
            }

            try
            {
                // Each task counts for two increments, so 3 voice, 1 instrument and 2 action tasks
                // give (4 + 2) * 2 = 12.
                iph.Max = (waitList.Count + postWaitList.Count) * 2;

                foreach (Task task in waitList)
                {
                    task.Start();
                }
            }
            catch (InvalidOperationException)
            {
                // Task.Start throws InvalidOperationException for a task that was already started;
                // the method then returns null without starting the rest.
                return null;
            }


            // 强制同步，避免内存过多异常。
            foreach (Task task in postWaitList)
            {
                try
                {
                    // The next action task begins only when this one has finished. Its exceptions
                    // are swallowed, and it is disposed whatever the outcome.
                    task.RunSynchronously();
                }
                catch (Exception)
                {
                }
                finally
                {
                    task.Dispose();
                }
            }
            return waitList;
        }

        private void WaitAllTask(Task[] waitList, System.Threading.CancellationToken cancel)
        {
            try
            {
                // A cancellation ends the wait with OperationCanceledException, which is caught
                // below; a faulted task makes WaitAll throw AggregateException, which leaves
                // Execute.
                Task.WaitAll(waitList, cancel);

                for (int i = 0; i < waitList.Length; i++)
                {
                    waitList[i].Dispose();
                }
            }
            catch (OperationCanceledException)
            {
                // do nothing while cancel.
            }
        }
    }
}
