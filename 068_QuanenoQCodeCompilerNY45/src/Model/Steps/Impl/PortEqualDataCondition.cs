/*
 * Turns an equality test between a whole port and a number into one conditional Nyasm command,
 * Px_E_DATA_LABEL. Unlike the pin conditions, it places no width limit on the number, and the
 * number is emitted as an operand instead of choosing the label. CreateInstance puts the port in
 * Op1 and the number in Op2, which is the order Codegen reads them in.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class PortEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) return false;
            var t = expr as BinaryEqualExpression;
            // Only a (port, number) or (number, port) pair passes; no BitWidth check is made, so
            // any number width is accepted.
            return (t.Op1.Type == SymbolType.Port && t.Op2.Type == SymbolType.Number || t.Op1.Type == SymbolType.Number && t.Op2.Type == SymbolType.Port);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var t = expr as BinaryEqualExpression;
            // For "5 == P", the operands are swapped so that Op1 holds the port and Op2 holds 5.
            if (t.Op1.Type == SymbolType.Port)
                return new PortEqualDataCondition()
                {
                    Op1 = t.Op1,
                    Op2 = t.Op2
                };
            else
                return new PortEqualDataCondition()
                {
                    Op1 = t.Op2,
                    Op2 = t.Op1
                };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The emitted operands are the port followed by the number. This order holds
            // regardless of which side the number was written on in the source expression.
            return new NyasmCommand("Px_E_DATA_LABEL",
                CodegenHelper.AsExpression(Op1.PortValue),
                CodegenHelper.AsExpression(Op2.NumberValue)
            );
        }

        #region Overrides of AbstractBinaryOperandConditionalCommand

        /// <summary>
        /// Always true for this condition.
        /// </summary>
        public override bool NeedPrecharge
        {
            get;
        } = true;
        #endregion
    }
}
