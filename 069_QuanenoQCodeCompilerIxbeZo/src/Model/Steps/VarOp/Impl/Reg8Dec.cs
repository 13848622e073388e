/*
 * Decrements an 8-bit register, emitting M_QCI_DecVar in Var8Bit mode. The operand handling comes
 * from AbstractUnaryOperationCommand.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class Reg8Dec:AbstractUnaryOperationCommand,INY4plusOperandCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DecVar", FirmwareApi.Var8Bit, TargetOp.RegisterValue.AsExpression());
        }
        /// <summary>
        /// This required type gives Reg8Dec its 8-bit scope, paired with the Var8Bit mode above.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.REGISTER8BIT;
    }
}
