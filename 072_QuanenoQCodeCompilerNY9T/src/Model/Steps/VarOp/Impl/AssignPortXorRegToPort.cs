/*
 * Handles assigning a port XORed with a register into a port. Only the register operand needs a
 * page, so Codegen looks up SourceOp2 by name. It emits Px_Py_XOR_Ri with the target port, the
 * source port, that page and the register name.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Port to Port XOR Reg
    /// </summary>
    internal class AssignPortXorRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var regs = provider.GetService<IRegisterService>();
            // The lookup uses the second source, since neither port operand is given a page in the
            // emitted command.
            Register reg = regs.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("Px_Py_XOR_Ri",
                TargetOp.PortValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                reg.Page.AsPageExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
