/*
 * Compiles a register assigned the sum of a port and a register, in either written order, to the
 * Ri_Px_Plus_Rj Nyasm command.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignPortAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Both registers are looked up by name to get their pages. SourceOp2 holds the
            // register because the base class reorders the sources to PORT then REGISTER.
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);

            // Each register is emitted as its page followed by its name: target page and name,
            // then the source port, then source register page and name.
            return new NyasmCommand(
                "Ri_Px_Plus_Rj",
                new INyasmExpression[] { CodegenHelper.AsPageExpression(targetRegister.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), CodegenHelper.AsExpression(this.SourceOp1.PortValue), CodegenHelper.AsPageExpression(sourceRegister.Page), CodegenHelper.AsExpression(this.SourceOp2.RegisterValue) });
        }
    }
}
