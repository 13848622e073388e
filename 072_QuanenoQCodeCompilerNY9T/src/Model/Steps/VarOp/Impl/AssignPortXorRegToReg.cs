/*
 * Handles assigning a port XORed with a register into another register. Codegen resolves both
 * registers by name to obtain their pages. It emits Ri_Px_XOR_Rj with each register's name
 * preceded by its own page, and the port placed between the two pairs.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignPortXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var regs = provider.GetService<IRegisterService>();
            // These are two separate lookups, so the target and source may sit on different pages,
            // and each page is paired with its own register in the output.
            Register regR = regs.GetRegisterByName(TargetOp.RegisterValue);
            Register regS = regs.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("Ri_Px_XOR_Rj",
                regR.Page.AsPageExpression(),
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                regS.Page.AsPageExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
