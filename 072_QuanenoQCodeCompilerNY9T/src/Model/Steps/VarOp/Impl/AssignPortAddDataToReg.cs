/*
 * Compiles a register assigned the sum of a port and a number, in either written order, to the
 * Ri_Px_PLUS_data Nyasm command.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;

    internal class AssignPortAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();
            // The register service supplies the target register's page, which is emitted as a page
            // expression before the register name.
            Register r = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            // Argument order is target page, target register, source port, then the number.
            return new NyasmCommand(
                "Ri_Px_PLUS_data",
                new INyasmExpression[] { CodegenHelper.AsPageExpression(r.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), this.SourceOp1.PortValue.AsExpression(), this.SourceOp2.NumberValue.AsExpression() });
        }

        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;
    }

}
