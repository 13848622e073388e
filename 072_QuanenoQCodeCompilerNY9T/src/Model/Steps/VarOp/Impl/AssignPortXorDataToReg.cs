/*
 * Handles assigning a port XORed with a constant into a register. Codegen looks up the target
 * register through IRegisterService to get its page. It then emits Ri_Px_XOR_Data with the page,
 * the register name, the source port and the constant, in that order.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Port to Reg XOR const
    /// </summary>
    internal class AssignPortXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;

        /// <summary>
        /// Has no initializer, so this yields the default NY9TSymbolType value.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var regs = provider.GetService<IRegisterService>();
            // The page comes from the looked-up register object, not from the operand itself.
            Register reg = regs.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("Ri_Px_XOR_Data",
                reg.Page.AsPageExpression(),
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
