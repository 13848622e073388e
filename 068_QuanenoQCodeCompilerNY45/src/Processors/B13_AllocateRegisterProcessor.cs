/*
 * Allocates registers for the program with the allocator the factory chooses for it; when no
 * allocator is returned, the step ends without a progress report. If allocation fails, a
 * NotEnoughMemory error with no source location is added to the program's messages, but the step
 * still reports full progress with the encoding-data log message.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Processors.Registers;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B13_AllocateRegisterProcessor : IProcessor
    {
        public int ProgressWeight { get { return 1; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            IRegisterAllocator allocator = RegisterAllocatorFactory.GetAllocator(prog);

            if (allocator == null)
            {
                return;
            }

            if (!allocator.Allocate(prog))
            {
                prog.Messages.Add(Location.NO_LOCATION, QCodeErrorId.NotEnoughMemory);
            }

            IMessageProvider msg = provider.GetService<IMessageProvider>();
            progress.ProgressChange(100, msg.GetMessage(QCodeLogId.EncodingData));
        }





    }
}
