/*
 * Sets or clears one bit of an 8-bit register from a constant. Validate accepts only 0 or 1.
 * Codegen chooses the command name from the constant and passes both register halves' pages and
 * names plus the bit index. The constant itself never appears among the command's arguments.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignDataToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8_BIT;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.NUMBER;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Any value other than 0 or 1 is reported at the constant's location; for example, 2
            // is reported.
            if (this.SourceOp.NumberValue != 0 && this.SourceOp.NumberValue != 1)
                ec.Add(this.SourceOp.Location, QCodeErrorId.NumberIsTooBigRequire15);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Both halves are resolved even though only one bit changes. The command receives both
            // pairs together with the bit index.
            var regh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The constant only selects the command: 0 gives Xi@n_0, and every other value gives
            // Xi@n_1, including a value Validate has already reported.
            if(this.SourceOp.NumberValue == 0)
                return new NyasmCommand("Xi@n_0", CodegenHelper.AsPageExpression(regh.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(regl.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
            else
                return new NyasmCommand("Xi@n_1", CodegenHelper.AsPageExpression(regh.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(regl.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
        }
    }
}
