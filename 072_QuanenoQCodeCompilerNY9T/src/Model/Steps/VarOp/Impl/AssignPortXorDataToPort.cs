/*
 * Describes the port-from-port-XOR-constant assignment. The overrides fix the operand kinds, and
 * Codegen emits one Px_Py_XOR_Data command from the target port, the source port and the constant,
 * in that order.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Port to Port XOR const
    /// </summary>
    internal class AssignPortXorDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;

        /// <summary>
        /// Has no initializer, so it returns the default value of NY9TSymbolType.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("Px_Py_XOR_Data",
                TargetOp.PortValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
