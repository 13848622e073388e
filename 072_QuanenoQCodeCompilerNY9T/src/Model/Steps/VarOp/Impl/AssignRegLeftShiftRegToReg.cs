/*
 * Emits the Ri_Rj_LShift_Rk Nyasm command for an assignment where the target and both sources are
 * REGISTER operands. Operand capture comes from AbstractBinaryOperandAssignCommand, which this
 * class configures through the three required-type overrides. Codegen looks up each register by
 * its bare name to get the page it writes before that name.
 */
using Quaneno.QCode.Compiler.Model;
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegLeftShiftRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // There is one lookup per operand: target, first source, and second source, with no h
            // or l suffix.
            Register regTarget = registerService.GetRegisterByName(TargetOp.RegisterValue);
            Register regSrc = registerService.GetRegisterByName(SourceOp1.RegisterValue);

            Register regSrc2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            // Six arguments: page and name for the target, then the first source, then the second
            // source.
            return new NyasmCommand("Ri_Rj_LShift_Rk", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTarget.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(regSrc.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),

                CodegenHelper.AsPageExpression(regSrc2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
            });
        }
    }
}
