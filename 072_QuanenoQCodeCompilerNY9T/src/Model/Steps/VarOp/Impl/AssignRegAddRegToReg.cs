/*
 * Compiles a register assigned the sum of two registers to the Ri_Rj_Plus_Rk Nyasm command. With
 * both source types REGISTER, the commutative base always keeps the written order, so SourceOp1 is
 * the left register of the addition.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignRegAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Three lookups, one per operand, supply the page of each register.
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegisterA = registerService.GetRegisterByName(this.SourceOp1.RegisterValue);
            Register sourceRegisterB = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);

            // Each register is emitted as its page followed by its name, in target, first source,
            // second source order.
            return new NyasmCommand(
                "Ri_Rj_Plus_Rk",
                new INyasmExpression[]
                    {
                        CodegenHelper.AsPageExpression(targetRegister.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), 
                        CodegenHelper.AsPageExpression(sourceRegisterA.Page), CodegenHelper.AsExpression(this.SourceOp1.RegisterValue), 
                        CodegenHelper.AsPageExpression(sourceRegisterB.Page), CodegenHelper.AsExpression(this.SourceOp2.RegisterValue)
                    });
        }
    }
}
