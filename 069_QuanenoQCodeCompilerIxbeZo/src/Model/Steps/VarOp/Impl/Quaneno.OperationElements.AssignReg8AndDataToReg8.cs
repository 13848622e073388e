/*
 * Combines a Var-kind operand with a number into a Var-kind target and emits M_QCI_VarAndDat.
 * Although the kinds are Var, Codegen reads RegisterValue from both register operands.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AndDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Var;

        /// <summary>
        /// No initializer, so this returns default(SymbolType).
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Var;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // FirmwareApi.Var8Bit is passed first; AssignRegAndDataToReg emits this same mnemonic
            // with Var4Bit instead.
            return new NyasmCommand("M_QCI_VarAndDat",
                FirmwareApi.Var8Bit,
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.RegisterValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
