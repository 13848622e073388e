/*
 * Same shape as the port-target form, but the result goes to a register: the first source must be
 * a port and the target a register, and Codegen emits M_QCI_PxAndDat with the target register, the
 * source port and the second source's number, in that order.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        /// <summary>
        /// No initializer, so default(SymbolType) is returned.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxAndDat",
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
