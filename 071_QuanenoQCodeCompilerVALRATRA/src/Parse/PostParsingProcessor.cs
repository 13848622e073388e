using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.InfoCollector;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Registers;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Parse
{
    /// <summary>
    /// Runs after parsing. It encodes the voice files, the melody database and the action configs,
    /// then collects the information of the steps, allocates the registers and validates the
    /// program. It returns whether code generation may go ahead.
    /// </summary>
    class PostParsingProcessor
    {
        private readonly BuildEnvironment context;
        private readonly IProgressHandler progress;

        public PostParsingProcessor(BuildEnvironment context, IProgressHandler progress)
        {
            this.context = context;
            this.progress = progress;
        }

        /// <summary>
        /// Progress bands are 0 to 60 for the resources, 60 to 90 for the information passes,
        /// and 100 after validation.
        /// </summary>
        public bool Process(ref QCodeProgram prog)
        {
            var provider = context.ServiceProvider;
            var ec = provider.GetService<IErrorCollect>();

            encodeResources(ec, new RangeProgressHandler(progress, 0, 60), prog);
            if (context.CancelToken.IsCancellationRequested)
            {
                return false;
            }

            new NY7InfoCollector(ec, context).CollectInfoBeforeEncode(prog, new RangeProgressHandler(progress, 60, 90));

            // Registers are placed after the steps have recorded the temporary registers they use.
            if (!RegisterAllocatorFactory.GetAllocator(prog).Allocate(ref prog))
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.INTERNAL_SRAM_EXHAUST);
            }

            prog.validate();
            new Ny7ValidateRule(context).Validate(ec, prog);

            var logger = provider.GetService<IMessageProvider>();
            progress.ProgressChange(100, logger.GetMessage(QCodeLogId.SCRIPT_CHECK));
            return prog.CanCodeGen;
        }

        /// <summary>
        /// Every resource is converted on its own task; the tasks run side by side and add errors
        /// through a thread-safe collector.
        /// </summary>
        private void encodeResources(IErrorCollect ec, IProgressHandler progress, QCodeProgram prog)
        {
            ec = new ThreadSafeErrorCollect(ec);
            var progressList = new MultiTaskProgressProvider(progress);
            var tasks = new List<Task>();

            // Voice entries whose paths resolve to the same file, compared ignoring case, are
            // encoded once; files missing on disk are left to the voice file checks.
            var doneFiles = new List<string>();
            foreach (var voice in prog.VoiceFiles.Values)
            {
                var fn = context.FindUserFile(voice.FileName.Text);
                if (!File.Exists(fn))
                    continue;
                var full = Path.GetFullPath(fn);
                if (doneFiles.Any(o => string.Compare(o, full, true) == 0))
                    continue;
                doneFiles.Add(full);
                tasks.Add(EncodeVoiceTask.Create(ec, progressList.CreateWrapperHandlerForTask(), context, voice));
            }

            if (prog.MdbFile != null && File.Exists(context.FindUserFile(prog.MdbFile.FileName)))
            {
                tasks.Add(EncodeMdbTask.Create(ec, progressList.CreateWrapperHandlerForTask(), context, prog.MdbFile));
            }

            var actionService = context.ServiceProvider.GetService<IActionService>();
            foreach (var config in actionService.Configs)
            {
                if (actionService.IsMulti(config))
                    tasks.Add(EncodeAioMultiTask.Create(ec, progressList.CreateWrapperHandlerForTask(), context, config));
                else if (actionService.IsSingle(config))
                    tasks.Add(EncodeAioSingleTask.Create(ec, progressList.CreateWrapperHandlerForTask(), context, config));
            }

            if (!startAll(tasks))
                return;
            waitAll(tasks);
        }

        /// <summary>
        /// If any task fails to start, every task is disposed and nothing is waited on.
        /// </summary>
        private bool startAll(List<Task> tasks)
        {
            try
            {
                foreach (var t in tasks)
                    t.Start();
                return true;
            }
            catch (InvalidOperationException)
            {
                foreach (var t in tasks)
                    t.Dispose();
                return false;
            }
        }

        /// <summary>
        /// On cancellation the message is traced and returned without rethrowing.
        /// </summary>
        private void waitAll(List<Task> tasks)
        {
            try
            {
                Task.WaitAll(tasks.ToArray(), context.CancelToken);
                foreach (var t in tasks)
                    t.Dispose();
            }
            catch (OperationCanceledException oce)
            {
                Trace.TraceInformation("resource processing cancel: " + oce.Message);
            }
        }
    }
}
