/*
 * Generates one macro call for a port-to-port XOR whose second source is a number, passing the
 * target port, the first source port and the number to M_QCI_PyXorDat in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>py = px XOR n</code>
    /// </summary>
    class AssignPortXorDataToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public bool SupportsNY4plus => true;
        /// <summary>
        /// This has no initializer, so it holds SymbolType's default value; Codegen reads this
        /// operand through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_PyXorDat",
                new[]{
                    TargetOp.PortValue.AsExpression(),
                    SourceOp1.PortValue.AsExpression(),
                    SourceOp2.NumberValue.AsExpression()
                });

            return cb;
        }
    }
}
