/*
 * Post-parsing task that allocates registers for the program through an allocator chosen by
 * RegisterAllocatorFactory. It takes both the program and the error collector from the service
 * provider.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Registers;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    class AllocateResourceTask: IPostParsingTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        IServiceProvider provider;
        public AllocateResourceTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var prog = provider.GetService<QCodeProgram>();
            var ec = provider.GetService<IErrorCollect>();
            var allocator = RegisterAllocatorFactory.GetAllocator(prog);
            // When the factory has no allocator for this program, the task returns without
            // allocating anything or reporting progress.
            if (allocator == null) return;

            var result = allocator.Allocate(prog);
            // A false allocation result is recorded as OVER_SCRIPT_SIZE with no source location,
            // and progress is still set to 100 afterwards.
            if (!result)
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.OVER_SCRIPT_SIZE);
            }
            var logger = provider.GetService<IMessageProvider>();
            Progress.ProgressChange(100, logger.GetMessage(QCodeLogId.ALLOCATE_RESOURCE));
        }
    }
}
