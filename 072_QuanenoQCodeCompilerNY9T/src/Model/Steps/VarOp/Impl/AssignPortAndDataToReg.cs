/*
 * Compiles a register assigned a binary operation of a port and a number to the Ri_Px_AND_Data
 * Nyasm command; the sources may be written in either order.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignPortAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Only the target is a register, so only its page is looked up; the port and the
            // number are emitted as plain expressions.
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);

            // Argument order is target page, target register, source port, then the number.
            return new NyasmCommand(
                "Ri_Px_AND_Data",
                new INyasmExpression[] { CodegenHelper.AsPageExpression(targetRegister.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), CodegenHelper.AsExpression(this.SourceOp1.PortValue), CodegenHelper.AsExpression(this.SourceOp2.NumberValue) });
        }
    }
}
