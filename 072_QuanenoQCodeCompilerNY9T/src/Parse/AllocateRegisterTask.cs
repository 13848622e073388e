/*
 * Runs register allocation over the program model from the service provider, using whichever
 * allocator the factory returns for that model. A failed allocation does not throw; it is recorded
 * as an error message on the model, and the step still reports completion.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Parse.Register;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    class AllocateRegisterTask:IExecutionTask
    {
        private IServiceProvider provider;

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public AllocateRegisterTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var model = provider.GetService<QCodeProgram>();
            var registerAllocator = RegisterAllocatorFactory.GetAllocator(model);
            // A null allocator ends the step early, so no completion progress is reported in that
            // case.
            if (registerAllocator == null)
            {
                //no need to do allocation
                return;
            }
            if (!registerAllocator.Allocate(model))
            {
                model.Messages.Add(Location.NO_LOCATION, QCodeErrorId.ACTION_ALLOC_REGISTER_FAILED);
            }
            var messages = provider.GetService<IMessageProvider>();
            Progress.ProgressChange(100, messages.GetMessage(QCodeLogId.ALLOC_REGISTER_DONE));
        }
    }
}
