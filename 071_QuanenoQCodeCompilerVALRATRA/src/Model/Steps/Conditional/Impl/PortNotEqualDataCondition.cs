/*
 * Turns a not-equal comparison between a port and a number into a single M_QCI_JmpPxNeqDat jump
 * command. Supports filters the expression, CreateInstance builds an instance with the port always
 * in Op1, and Codegen emits the command. Its operands are FBG, the port value as text and the
 * number, then the parameters built for TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class PortNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression;
            // Either operand order is accepted here, because CreateInstance later swaps the
            // operands so the port ends up in Op1.
            return (binaryOperandCondition.Op1.Type == SymbolType.Port && binaryOperandCondition.Op2.Type == SymbolType.NUMBER) ||
                (binaryOperandCondition.Op2.Type == SymbolType.Port && binaryOperandCondition.Op1.Type == SymbolType.NUMBER);
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression;
            // Needs expr to be a BinaryNotEqualExpression, as Supports checks; for any other type
            // the as-cast gives null and reading Op1 throws. For a number-first expression the
            // operands are swapped, so Codegen can read Op1.PortValue and Op2.NumberValue without
            // knowing the source order.
            if (condition.Op1.Type == SymbolType.Port)
                return new PortNotEqualDataCondition { Op1 = condition.Op1, Op2 = condition.Op2 };
            else
                return new PortNotEqualDataCondition { Op1 = condition.Op2, Op2 = condition.Op1 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_JmpPxNeqDat",
                new INyasmExpression[] { FBG, CodegenHelper.AsExpression(Op1.PortValue.ToString()), CodegenHelper.AsExpression(Op2.NumberValue) }
                .Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
