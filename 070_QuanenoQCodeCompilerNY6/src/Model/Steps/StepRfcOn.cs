/*
 * Counterpart of the RFC-off step: validate runs the same three-option check, then codegen emits a
 * lone M_QCI_RFCOn command with an empty argument list.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepRfcOn : Step
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            // If any one of the RF options is missing, one "rfc" error is added; the return ends
            // validate, though nothing follows it.
            if (!os.IsOptionSet(OptionId.RfInOutMode) || 
                !os.IsOptionSet(OptionId.RfInBaud) ||
                !os.IsOptionSet(OptionId.RfModeTimeout))
            {
                ec.Add(Location, QCodeErrorId.FunctionRelatedOptionNotSet, "rfc");
                return;
            }
        }

        /// <summary>
        /// The output does not depend on the provider; the same argument-free command is emitted
        /// each time.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_RFCOn", new INyasmExpression[] { });
        }
    }
}
