using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Services.impls;
using Location = Quaneno.QCode.Syntax.Location;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    /// <summary>
    /// The IxbeZo compiler. A build runs the build steps of the processor provider in order on
    /// one program and one set of services: each service is created once per build (the
    /// per-model ones again for the second pass) and the build's own services (config, message
    /// provider, file names, the cached resource converter and its work slots) are set into the
    /// same container. A step that ends with errors, a failed result or a cancel stops the build;
    /// the messages of the program go to the result and are raised as events.
    /// </summary>
    internal class QCodeBuilder : MarshalByRefObject, ICompiler
    {
        public event Action<IBuildingResult> BuildCompleted;
        public event QCodeMessageEventHandler BuildMessageAdded;
        public event QCodeBuildProgressEventHandler ProgressChanged;
        public event QCodeBuildLogEventHandler LogMessage;

        private IMessageProvider messageProvider;

        public IBuildingResult Build(string filename, ICompileConfig config, ICancellationTokenSource cancelSource)
        {
            var cancel = cancelSource == null ? CancellationToken.None : cancelSource.Token;
            var result = new IxbeZoBuildingResult { Result = CompileResultCode.Success };
            var cfg = config as IxbeZoCompileConfig ?? new IxbeZoCompileConfig(config);
            messageProvider = new Quaneno.QCode.Compiler.Service.details.MessageProvider(LangUtil.ConvertToLang(cfg.Lang));

            // A session made here is this build's own and is disposed at its end; a caller's
            // session is shared with other builds and left alone.
            var ownSession = cfg.ResourceSession == null;
            if (ownSession)
            {
                cfg.ResourceSession = new ResourceSession();
            }

            try
            {
                reportProgress(0);
                var provider = createServices(filename, cfg);
                run(result, provider, cancel);
            }
            catch (OperationCanceledException)
            {
                result.Result = CompileResultCode.Canceled;
            }
            catch (Exception ex)
            {
                result.Result = CompileResultCode.Exception;
                result.Msgs.Add(new QCodeError(Location.NO_LOCATION,
                    string.Format(messageProvider.GetMessage(QCodeErrorId.InternalCompilerError), ex.Message + Environment.NewLine + ex.StackTrace),
                    QCodeErrorId.InternalCompilerError));
            }
            finally
            {
                if (ownSession)
                {
                    cfg.ResourceSession.Dispose();
                    cfg.ResourceSession = null;
                }
            }

            return complete(result);
        }

        /// <summary>
        /// The services of one build.
        /// </summary>
        private ServiceContainer createServices(string filename, IxbeZoCompileConfig cfg)
        {
            var program = new QCodeProgram();
            program.Messages = new MessageCollector(messageProvider);

            var container = new ServiceContainer(new QCodeServiceProvider(program, filename));
            container.Set(typeof(ICompileConfig), cfg);
            container.Set(typeof(IxbeZoCompileConfig), cfg);
            container.Set(typeof(IMessageProvider), messageProvider);
            container.Set(typeof(IFileIoService), new FileIoService(filename, cfg.BuildingDirectory, cfg.KeepIntermediateFiles));

            // Converted resources are cached per session; kept builds keep their work files under
            // the building directory, other builds share the temp pool.
            var pool = !string.IsNullOrEmpty(cfg.ResourcePoolPath) ? cfg.ResourcePoolPath
                : cfg.KeepIntermediateFiles ? Path.Combine(cfg.BuildingDirectory, "_obj")
                : Path.Combine(Path.GetTempPath(), "qc_session");
            container.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(pool));
            container.Set(typeof(IResourceConverter), new CachedResourceConverter(cfg.ResourceSession, new IxbeZoResourceConverterCollection()));

            // Services the caller supplies replace the build's own.
            if (cfg.ServiceInstance != null)
            {
                foreach (var item in cfg.ServiceInstance)
                {
                    container.Set(item.Item1, item.Item2);
                }
            }
            return container;
        }

        /// <summary>
        /// Runs the build steps; each step's share of the progress follows its progress factor.
        /// </summary>
        private void run(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel)
        {
            var steps = provider.GetService<IProcessorProvider>().Items.ToList();
            var total = Math.Max(1, steps.Sum(s => Math.Max(0, s.ProgressFactor)));
            var done = 0;
            foreach (var step in steps)
            {
                cancel.ThrowIfCancellationRequested();

                var start = done * 100 / total;
                done += Math.Max(0, step.ProgressFactor);
                var end = done * 100 / total;
                var handler = new StepProgress(this, start, end);

                step.Execute(result, provider, cancel, handler);

                if (cancel.IsCancellationRequested)
                {
                    result.Result = CompileResultCode.Canceled;
                    return;
                }
                // Errors the step reported through the program stop the build.
                var program = provider.GetService<QCodeProgram>();
                if (program.Messages != null && program.Messages.Any(m => m.Severity == MessageSeverity.Error)
                    && (result.Result == CompileResultCode.Success || result.Result == CompileResultCode.Warning))
                {
                    result.Result = CompileResultCode.CompileError;
                }
                if (result.Result != CompileResultCode.Success && result.Result != CompileResultCode.Warning)
                {
                    takeMessages(result, program);
                    return;
                }
            }
            takeMessages(result, provider.GetService<QCodeProgram>());
        }

        /// <summary>
        /// The program's messages join the result once each.
        /// </summary>
        private static void takeMessages(IxbeZoBuildingResult result, QCodeProgram program)
        {
            if (program == null || program.Messages == null) return;
            foreach (var m in program.Messages)
            {
                if (!result.Msgs.Contains(m))
                    result.Msgs.Add(m);
            }
        }

        private IBuildingResult complete(IxbeZoBuildingResult result)
        {
            foreach (var m in result.Msgs)
            {
                BuildMessageAdded?.Invoke(m.Location, m.Severity, m.Message);
            }
            foreach (var m in result.ExtraMessages)
            {
                LogMessage?.Invoke(m);
            }
            if (result.Result == CompileResultCode.Canceled)
            {
                LogMessage?.Invoke(messageProvider.GetMessage(QCodeLogId.CANCELED));
            }
            reportProgress(100);
            BuildCompleted?.Invoke(result);
            return result;
        }

        private void reportProgress(int p)
        {
            ProgressChanged?.Invoke(p);
        }

        /// <summary>
        /// Maps a step's 0..100 onto its share of the build's progress and passes its log messages
        /// on.
        /// </summary>
        private class StepProgress : IProgressHandler
        {
            private readonly QCodeBuilder owner;
            private readonly int start;
            private readonly int end;

            public StepProgress(QCodeBuilder owner, int start, int end)
            {
                this.owner = owner;
                this.start = start;
                this.end = end;
            }

            public void ProgressChange(int progress)
            {
                var p = Math.Max(0, Math.Min(100, progress));
                owner.reportProgress(start + (end - start) * p / 100);
            }

            public void ProgressChange(int progress, object state)
            {
                ProgressChange(progress);
                if (state != null)
                {
                    owner.LogMessage?.Invoke(state.ToString());
                }
            }
        }
    }
}
