/*
 * Copies one bit of an 8-bit register into a bit of another 8-bit register. Both registers are
 * split into halves by appending "h" and "l", and each half is looked up for its page. The emitted
 * Xi@n_Xj@n command receives the target's two page and name pairs and bit index, then the source's
 * two pairs and bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignReg8BitToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8_BIT;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER8_BIT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Four lookups are made because each half of each register has its own page.
            var ttargetregh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var ttargetregl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            var regh = regService.GetRegisterByName(SourceOp.RegisterValue + "h");
            var regl = regService.GetRegisterByName(SourceOp.RegisterValue + "l");


            // Each register's bit index follows directly after that register's two half pairs.
            // Names use lowercase suffixes, the same form as the lookups.
            return new NyasmCommand("Xi@n_Xj@n", CodegenHelper.AsPageExpression(ttargetregh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(ttargetregl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
