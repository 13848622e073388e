/*
 * Emits "M_QCI_IncVar" in FirmwareApi.Var8Bit mode for the target register of a unary operation
 * whose target must be Register8.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class Reg8Inc : AbstractUnaryOperationCommand, INY4plusOperandCommand
    {
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_IncVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(TargetOp.RegisterValue));
        }

        /// <summary>
        /// Register8 separates this command from RegInc, which emits the same macro in 4-bit mode.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;
    }
}
