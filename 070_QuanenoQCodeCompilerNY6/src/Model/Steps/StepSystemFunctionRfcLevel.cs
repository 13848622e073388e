/*
 * Emits M_QCI_RFCLevel for a register operand. validate stops early when any of the three RF
 * options is unset, so in that case the operand is neither validated nor type-checked; otherwise
 * it must be a register. codegen looks up the register by name and passes its page along with the
 * name.
 */
using System;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionRfcLevel : StepSystemFunction
    {
        private Operand op;

        public Operand Operand
        {
            get { return op; }
            set { op = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // This runs whether or not the RF options are set; those options are checked only in
            // validate.
            provider.GetService<IOperandService>().FindOperand(op);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            var ops = provider.GetService<IOperandService>();

            if (!os.IsOptionSet(OptionId.RfInOutMode) || 
                !os.IsOptionSet(OptionId.RfInBaud) ||
                !os.IsOptionSet(OptionId.RfModeTimeout))
            {
                ec.Add(Location, QCodeErrorId.FunctionRelatedOptionNotSet, "rfc");
                return;
            }

            ops.ValidateOperand(op);
            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Register),
                op)
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The page is written with the same 16, 4 number arguments as the PWM parameters,
            // followed by the register name as an identifier.
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(op.RegisterValue);

            return new NyasmCommand(
                "M_QCI_RFCLevel",
                new INyasmExpression[] { 
                        new NyasmNumberExpression(reg.Page, 16, 4), 
                        new NyasmIdentifierExpression(op.RegisterValue) });
        }
    }
}
