/*
 * Handles register = port + register, with the sources in either order, and emits M_QCI_PxAddVar
 * with the target register, the source port and the source register.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        /// <summary>
        /// The target and the second source are both read by RegisterValue. Only SourceOp1 is a
        /// port, placed there by the commutative reordering.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxAddVar",
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.RegisterIndex;

        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterIndex;
    }
}
