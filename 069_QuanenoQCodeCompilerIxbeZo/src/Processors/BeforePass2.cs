using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Empties the program so the second pass builds the model again from the script. The messages
    /// of the first pass go with it, since the second pass reports them anew, and so do the
    /// services that keep what was gathered from the model. What the first pass produced for the
    /// second (user RAM ranges, encoded resources, intermediate files) stays.
    /// </summary>
    internal class BeforePass2 : IProcessor
    {
        private static readonly Type[] modelServices = new[]
        {
            typeof(IRegisterService),
            typeof(IProgramConfigService),
            typeof(IDelayService),
            typeof(IPwmIoService),
            typeof(IQioService),
            typeof(IActionService),
            typeof(IOptionService),
            typeof(IExtraCodegenRoutineCollector),
            typeof(ICodegenLineNumberMapping),
            typeof(IElementReentrantGuardianService),
            typeof(INyasmRomMarkService),
            typeof(ITempRegisterService),
        };

        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var program = provider.GetService<QCodeProgram>();
            program.Reset();
            program.Messages = new MessageCollector(provider.GetService<IMessageProvider>());
            result.Msgs.Clear();

            var container = provider as IServiceContainer;
            if (container != null)
            {
                var creator = new QCodeServiceProvider(program, provider.GetService<IFileIoService>().SourceFileName);
                foreach (var type in modelServices)
                {
                    container.Set(type, creator.GetService(type));
                }
            }
        }
    }
}
