/*
 * Handles 8-bit register = 8-bit register + data, with the sources in either order, and emits
 * M_QCI_VarAddDat.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AddDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        /// <summary>
        /// FirmwareApi.Var8Bit comes first, ahead of the target register, the source register and
        /// the data value, matching the Reg8 operand types this command requires.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarAddDat",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue));
        }
    }
}
