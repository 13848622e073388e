/*
 * Emits code that stores the sum of a port and a number into a port. The three Required*Type
 * overrides declare the operand types this command accepts, and Codegen turns the inherited
 * TargetOp, SourceOp1 and SourceOp2 into a single M_QCI_PyAddDat command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Number; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Port; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // No operand is a register, so no page lookup is needed. The arguments are the target
            // port, the source port and then the number.
            return new NyasmCommand("M_QCI_PyAddDat", CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
