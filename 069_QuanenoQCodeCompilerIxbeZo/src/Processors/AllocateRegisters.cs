using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Processors.Registers;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Places the compiler's registers and the user registers in the user RAM of pages 0 to 2. The
    /// first pass uses the chip's default ranges; the second pass the ranges the assembler listed.
    /// </summary>
    internal class AllocateRegisters : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public virtual void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var ram = provider.GetService<IUserRamService>();
            var contexts = new[]
            {
                new PageRegisterContext(0, ram.Page0StartAddress, ram.Page0EndAddress),
                new PageRegisterContext(1, ram.Page1StartAddress, ram.Page1EndAddress),
                new PageRegisterContext(2, ram.Page2StartAddress, ram.Page2EndAddress),
            };
            var allocator = new IxbeZoRegisterAllocator(contexts);
            if (!allocator.Allocate(provider))
            {
                provider.GetService<IErrorCollect>().Add(Syntax.Location.NO_LOCATION, QCodeErrorId.NotEnoughMemory);
            }
            progress?.ProgressChange(100);
        }
    }

    /// <summary>
    /// Second-pass register placement, with progress passed through a message filter.
    /// </summary>
    internal class AllocateRegistersPass2 : AllocateRegisters
    {
        public override void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            base.Execute(result, provider, cancel, progress == null ? null : new MessageFilterProgressHandler(progress));
        }
    }
}
