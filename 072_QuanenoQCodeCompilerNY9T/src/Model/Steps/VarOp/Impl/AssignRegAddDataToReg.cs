/*
 * Compiles a register assigned the sum of a register and a number, in either written order, to the
 * Ri_Rj_Plus_Data Nyasm command.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;

    using System;

    using Quaneno.QCode.Compiler.NY9T.Services;

    internal class AssignRegAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Both registers are looked up by name for their pages. The number needs no lookup,
            // and SourceOp2 holds it after the base class reorders the sources.
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp1.RegisterValue);

            // Argument order is target page and name, source page and name, then the number.
            return new NyasmCommand(
                "Ri_Rj_Plus_Data",
                new INyasmExpression[] { CodegenHelper.AsPageExpression(targetRegister.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), CodegenHelper.AsPageExpression(sourceRegister.Page), CodegenHelper.AsExpression(this.SourceOp1.RegisterValue), this.SourceOp2.NumberValue.AsExpression() });
        }
    }
}
