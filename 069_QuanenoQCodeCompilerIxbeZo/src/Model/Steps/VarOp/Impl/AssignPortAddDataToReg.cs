/*
 * Handles register = port + data, with the sources in either order, and emits M_QCI_PxAddDat with
 * the target register index, the source port and the data value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        /// <summary>
        /// TargetOp is read by RegisterValue because RequiredTargetType is RegisterIndex. The data
        /// operand is read by NumberValue.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxAddDat",
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterIndex;
    }
}
