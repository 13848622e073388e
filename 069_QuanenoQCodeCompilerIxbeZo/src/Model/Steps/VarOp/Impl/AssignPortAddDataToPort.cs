/*
 * Handles port = port + data, with the sources in either order, and emits M_QCI_PyAddDat with the
 * target port, the source port and the data value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddDataToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        /// <summary>
        /// SourceOp1 is the port and SourceOp2 the data even for data + port, because the
        /// commutative CreateInstance reorders them.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyAddDat",
                CodegenHelper.AsExpression(this.TargetOp.PortValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;
    }
}
