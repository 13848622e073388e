/*
 * Validates the program in two stages: the program's own validate() runs first, then the NY45 rule
 * set checks it and reports problems to the shared error collector. Progress is then reported
 * complete with the validating log message.
 */
using Quaneno.QCode.Compiler.NY45.Processors.Validators;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B15_ValidateProcessor : IProcessor
    {
        public int ProgressWeight { get { return 10; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            prog.validate();
            Ny45ValidateRule v = new Ny45ValidateRule(provider);

            var collect = provider.GetService<IErrorCollect>();

            v.Validate(collect, prog);
            var msg = provider.GetService<Service.IMessageProvider>();
            progress.ProgressChange(100, msg.GetMessage(QCodeLogId.Validating));
        }
    }
}
