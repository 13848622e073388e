/*
 * Emits "M_QCI_IncVar" in FirmwareApi.Var4Bit mode for the target register of a unary operation
 * whose target must be Register4.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class RegInc : AbstractUnaryOperationCommand, INY4plusOperandCommand
    {
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_IncVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(TargetOp.RegisterValue));
        }

        /// <summary>
        /// Register4 separates this command from Reg8Inc, which emits the same macro in 8-bit mode.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.Register4;
    }
}
