/*
 * Four steps that switch the QFID feature off, on, slow-on and slow-off. Each emits exactly one
 * argument-free Nyasm command named after its action. None of them gathers information. Each
 * reports error MM00359 during validation when the QFID service says the feature is not enabled.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Turns QFID off; the emitted command does not depend on the provider or on any step state.
    /// </summary>
    internal class StepQfidOff : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            // Both services are fetched on every call, but the error collector is only used when
            // the check fails.
            var qfidService = serviceProvider.GetService<IQfidService>();
            var errors = serviceProvider.GetService<IErrorCollect>();
            if (!qfidService.Enable)
            {
                // The error is attached to this step's Location, and its argument is the QcText of
                // the QFID option, so the message names that option.
                errors.Add(this.Location, QCodeErrorId.MM00359, OptionIdExtension.QcText(OptionId.QFID));
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_QFIDOff");
        }
    }

    /// <summary>
    /// Same check as the other three steps; only the emitted command name differs.
    /// </summary>
    internal class StepQfidSlowOn : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var qfidService = serviceProvider.GetService<IQfidService>();
            var errors = serviceProvider.GetService<IErrorCollect>();
            if (!qfidService.Enable)
            {
                errors.Add(this.Location, QCodeErrorId.MM00359, OptionIdExtension.QcText(OptionId.QFID));
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // No arguments are passed, so the slow mode has no parameters at this point.
            return new NyasmCommand("M_QCI_QFIDSlowOn");
        }
    }

    internal class StepQfidSlowOff : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var qfidService = serviceProvider.GetService<IQfidService>();
            var errors = serviceProvider.GetService<IErrorCollect>();
            if (!qfidService.Enable)
            {
                errors.Add(this.Location, QCodeErrorId.MM00359, OptionIdExtension.QcText(OptionId.QFID));
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_QFIDSlowOff");
        }
    }

    /// <summary>
    /// Turns QFID on, guarded by the same enable check as the off and slow variants.
    /// </summary>
    internal class StepQfidOn : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var qfidService = serviceProvider.GetService<IQfidService>();
            var errors = serviceProvider.GetService<IErrorCollect>();
            if (!qfidService.Enable)
            {
                errors.Add(this.Location, QCodeErrorId.MM00359, OptionIdExtension.QcText(OptionId.QFID));
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_QFIDOn");
        }
    }
}
