/*
 * Decrements a plain register, emitting M_QCI_DecVar in Var4Bit mode. The operand handling comes
 * from AbstractUnaryOperationCommand.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class RegDec:AbstractUnaryOperationCommand,INY4plusOperandCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DecVar", FirmwareApi.Var4Bit, TargetOp.RegisterValue.AsExpression());
        }
        /// <summary>
        /// REGISTER here keeps this class apart from Reg8Dec, which requires REGISTER8BIT.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.REGISTER;
    }
}
