/*
 * Runs the stages after parsing and reports whether code generation can go ahead. It encodes the
 * SPI flash file and the voice files as tasks, runs a fixed sequence of post-parsing tasks over
 * the program, and then validates the program. Progress is split into bands: 0–10 for SPI, 11–75
 * for voice files, 75–96 for the task sequence, and 100 after validation. The SPI task runs alone
 * and is awaited before the voice tasks start. The voice tasks run concurrently and share one
 * wrapped error collector. Process stores the build environment in a field that the helpers read,
 * so that field must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Parse.Tasks;
using Quaneno.QCode.Compiler.NY6.Registers;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class PostParsingProcessor
    {
        BuildEnvironment context;

        public bool Process(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context)
        {
            // The cast throws InvalidCastException if the current program is not a QCodeProgram.
            var prog = (QCodeProgram)context.CurrentProgram;
            this.context = context;
            encodeSpiFile(ec, new RangeProgressHandler(progress, 0, 10), prog);
            encodeFiles(ec, new RangeProgressHandler(progress, 11, 75), prog);

            var tasks = new PostParsingTaskCollection();
            // The collection executes tasks one after another in this order, so moving an entry
            // changes the program state that later tasks see.
            tasks
                .Add(new ChangeTimebaseTask(context.ServiceProvider))
                .Add(new ReadActionLabelTask(context.ServiceProvider))
                .Add(new ExpandLoopSteps(context.ServiceProvider))
                .Add(new SplitConditionalStatementTask(context.ServiceProvider))
                .Add(new ScanLabelTask(context.ServiceProvider))
                .Add(new AssignElementIdTask(context.ServiceProvider))
                .Add(new ResolveReferenceTask(context.ServiceProvider))
                .Add(new SeparateSwitchMacros(context.ServiceProvider))
                .Add(new CollectInformationTask(context.ServiceProvider))
                .Add(new MacroInfoCollectTask(context.ServiceProvider))
                .Add(new SentenceInfoCollectTask(context.ServiceProvider))
                .Add(new EncodeMelodyDatabaseTask(context.ServiceProvider, context.ResourceManager, context.CancelToken))
                .Add(new AssignActionPins(context.ServiceProvider))
                .Add(new EncodeActionFileTask(context.ServiceProvider, context))
                .Add(new ScanSubroutineTask(context.ServiceProvider))
                .Add(new AllocateResourceTask(context.ServiceProvider))
                .Add(new CalculateRefCountTask(context.ServiceProvider));
            tasks.Progress = new RangeProgressHandler(progress, 75, 96);
            tasks.Execute();

            // Both the program's own validation and the NY6 rule check run even when earlier
            // stages have added errors; the return value comes from CanCodeGen.
            prog.validate(ec, context.ServiceProvider);
            var ruleCheck = new Ny6ValidateRule();
            ruleCheck.Validate(ec, prog);

            var logger = context.ServiceProvider.GetService<IMessageProvider>();
            progress.ProgressChange(100,logger.GetMessage(QCodeLogId.SCRIPT_CHECK));
            return prog.CanCodeGen;
        }

        void encodeSpiFile(IErrorCollect ec, IProgressHandler progress, QCodeProgram prog)
        {
            var spiTask = collectSpiFlashTasks(ec, progress, prog);
            if (spiTask == null) return;
            var tasks = new[] { spiTask};
            StartAllTask(tasks.ToList());
            WaitAllTask(tasks.ToList(),context.CancelToken);
        }


        void encodeFiles(IErrorCollect ec, IProgressHandler progress,QCodeProgram prog)
        {
            // Every voice task adds errors from its own thread, so they all receive this
            // ThreadSafeErrorCollect wrapper rather than the original collector.
            ec = new ThreadSafeErrorCollect(ec);
            var progressList = new MultiTaskProgressProvider(progress);
            var tasks = collectVoiceFileTasks(ec, progressList,prog);
            // If any task cannot be started, every task in the list is disposed and nothing is
            // awaited.
            if(!StartAllTask(tasks))
            {
                return;
            }
            WaitAllTask(tasks, context.CancelToken);
        }

        /// <summary>
        /// Start all task.
        /// </summary>
        /// <returns></returns>
        bool StartAllTask(List<Task> tasks)
        {
            
            try
            {
                foreach (var t in tasks)
                {
                    t.Start();
                }
                return true;
            }
            catch (InvalidOperationException)
            {
                // Task.Start throws InvalidOperationException when a task has already started or
                // finished, and this includes a task cancelled through its token before starting.
                foreach (var t in tasks)
                {
                    t.Dispose();
                }
                return false;
            }
        }

        void WaitAllTask(List<Task> tasks, CancellationToken cancel)
        {
            try
            {
                // Tasks are disposed only after all of them finish; on cancellation they are left
                // undisposed and the method returns after tracing. Only OperationCanceledException
                // is caught, so an AggregateException from a faulted or cancelled task reaches the
                // caller.
                Task.WaitAll(tasks.ToArray(), cancel);
                for (var i = 0; i < tasks.Count; i++)
                {
                    tasks[i].Dispose();
                }
            }
            catch (OperationCanceledException oce)
            {
                Trace.TraceInformation("resource processing cancel: " + oce.Message);
            }
        }

        List<Task> collectVoiceFileTasks(IErrorCollect ec,MultiTaskProgressProvider progress,QCodeProgram prog)
        {
            var tasks = new List<Task>();
            var provider = context.ServiceProvider;
            var doneFiles = new List<FileInfo>();
            foreach (var d in prog.VoiceFiles)
            {
                FileInfo info;
                var c = d.Value;
                var fn = context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(c.FileName.Text);
                // A voice file whose resolved path does not exist is skipped here without any
                // error being added.
                if (!File.Exists(fn)) continue;
                info = new FileInfo(fn);
                // Full paths are compared case-insensitively, so a.wav and A.WAV in one folder
                // produce a single task. Only the first entry's voice object is then encoded and
                // updated.
                if (doneFiles.Any(o => string.Compare(o.FullName, info.FullName, true) == 0))
                {
                    continue;
                }
                doneFiles.Add(info);
                var task = EncodeVoiceTask.Create(ec, progress.CreateWrapperHandlerForTask(), context, c);
                tasks.Add(task);
            }
            return tasks;
        }

        Task collectSpiFlashTasks(IErrorCollect ec,IProgressHandler progress, QCodeProgram prog)
        {
            // Returns null when the program has no SPI file or the file cannot be found, and
            // encodeSpiFile then does nothing.
            if (prog.SpiFile == null) return null;
            var fn = context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(prog.SpiFile.FileName);
            if (!File.Exists(fn)) return null;
            return EncodeSpiTask.Create(ec, progress, context, prog.SpiFile);
        }

    }
}
