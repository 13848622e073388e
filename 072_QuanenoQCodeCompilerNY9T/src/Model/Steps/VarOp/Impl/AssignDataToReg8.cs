/*
 * Assigns a numeric constant to an 8-bit register that is made of a high half and a low half,
 * emitting one Xi_Data command. Validate caps the constant at 255. Codegen resolves each half's
 * page by appending "h" and "l" to the register name, then emits both page and name pairs followed
 * by the constant.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignDataToReg8 : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.NUMBER;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The bound is inclusive: 255 passes and 256 is reported at the constant's location.
            if (this.SourceOp.NumberValue > 255)
                ec.Add(this.SourceOp.Location, QCodeErrorId.NumberIsTooBigRequire15);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Both halves are separate registers with their own pages, so two lookups are needed
            // for one 8-bit target.
            var regh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The constant is passed whole, once, after the two page and name pairs.
            return new NyasmCommand("Xi_Data", CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp.NumberValue));
        }
    }
}
