/*
 * Runs the program's own validation first, then the IxbeZo rule on the same program and error
 * collection, and reports completion at 100. The result code is not touched here, whatever errors
 * were collected. ValidatePass2 runs the same step with the caller's progress wrapped in
 * MessageFilterProgressHandler.
 */
using Quaneno.Action;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Build step that runs the program's own validation and then the IxbeZo rules, both adding to
    /// the shared error collection.
    /// </summary>
    internal class Validate : IProcessor
    {
        public int ProgressFactor
        {
            get { return 3; }
        }

        public virtual void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            var logger = provider.GetService<IMessageProvider>();
            var errs = provider.GetService<IErrorCollect>();
            var program = provider.GetService<QCodeProgram>();
            // The program validates itself before the IxbeZo rule runs, so the rule's errors are
            // added after the program's own errors in the shared collection.
            program.validate(errs, provider);
            var rule = new IxbeZoValidateRule(provider);
            rule.Validate(errs, program);

            progress.ProgressChange(100, logger.GetMessage(QCodeLogId.VALIDATED));
        }
    }

    internal class ValidatePass2 : Validate
    {
        public override void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            base.Execute(result, provider, cancel, new MessageFilterProgressHandler(progress));
        }
    }
}
