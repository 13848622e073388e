/*
 * Describes a three-operand assignment whose target and first source are ports and whose second
 * source is read as a number, and turns it into one M_QCI_PyAndDat instruction. The Required*
 * properties state the operand kinds, and Codegen emits the operands in target, first source,
 * second source order.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 포트 X3And2_Y1And2
    /// </summary>
    internal class AssignPortAndDataToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        /// <summary>
        /// Has no initializer, so it returns default(SymbolType).
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyAndDat",
                TargetOp.PortValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
