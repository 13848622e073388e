/*
 * Combines a register with a constant into a register target, emitting M_QCI_VarAndDat with
 * Var4Bit, the target register, the source register and the number.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 레지스터 X3And2_Y1And2
    /// </summary>
    internal class AssignRegAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;

        /// <summary>
        /// Unlike the other Dat variants, the second source's kind is set explicitly to Number.
        /// AssignReg8AndDataToReg8 shares the mnemonic but sends Var8Bit.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarAndDat",
                FirmwareApi.Var4Bit,
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.RegisterValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
