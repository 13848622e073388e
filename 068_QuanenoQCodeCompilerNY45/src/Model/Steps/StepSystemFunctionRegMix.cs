/*
 * Emits mixer control taken from a register or a port instead of from constant amplitudes. The
 * constructor stores the location and raw operand, collectInformation swaps in the operand
 * returned by the operand service, validate limits its type and the chip family, and codegen picks
 * the register or port form of the command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionRegMix : StepSystemFunction, IUsageRestrictedStep
    {
        private Operand op;
        public StepSystemFunctionRegMix(ITextLocation location, Operand op)
        {
            this.Location = location;
            this.op = op;
        }

        /// <summary>
        /// The stored operand is replaced by the service result, so validate and codegen use that
        /// resolved operand and not the one passed to the constructor.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            this.op = operandService.findOperand(op);
        }

        /// <summary>
        /// Both checks run independently, so one step can report a wrong operand type and a wrong
        /// chip family together.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            if (op.Type != SymbolType.Reg &&
                op.Type != SymbolType.Port)
            {
                ec.Add(this.Location, QCodeErrorId.ParameterTypeNotValid);
            }
            if (optionService.ChipFamily != ChipFamily.Numbat)
            {
                ec.Add(this.Location, QCodeErrorId.FuctionCanOnlyAppearInSaturn);
            }
        }

        /// <summary>
        /// A register operand also needs its page, looked up by name, while a port operand is
        /// emitted with only its port value.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            if (op.Type == SymbolType.Reg)
            {
                Register register = registerService.GetRegisterByName(op.RegisterValue);
                return new NyasmCommand("Ri_MixCtrl",
                    register.Page.AsPageExpression(),
                    op.RegisterValue.AsExpression());
            }
            else if (op.Type == SymbolType.Port)
            {
                return new NyasmCommand("Px_MixCtrl",
                    op.PortValue.AsExpression());
            }

            // Any operand type other than register or port ends here; validate reports such types
            // as ParameterTypeNotValid.
            throw new ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }
}
