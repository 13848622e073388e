/*
 * Turns a randoml != number comparison, with the function on either side, into one Nyasm command
 * carrying the number. Supports checks the shape and CreateInstance puts the function in Op1.
 * Validate needs the RandomT option, and Codegen emits RandomL_NE_Data_Label with the value from
 * Op2.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class RandomLNotEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Both operand orders are accepted, but only with randoml, matched ignoring case, on
            // one side and a Number symbol on the other.
            return expr is BinaryNotEqualExpression && 
                   (((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("randoml", (expr as BinaryNotEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Function && String.Compare("randoml",
                        (expr as BinaryNotEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Requires expr to be a BinaryNotEqualExpression, which Supports ensures; otherwise
            // the cast gives null. For example, 2 != randoml is stored as Op1 randoml, Op2 2.
            var binaryEqualExpression = expr as BinaryNotEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new RandomLNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new RandomLNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op2,
                    Op2 = binaryEqualExpression.Op1
                };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            // Unlike the randomh conditions, no minimum Random value is checked, only that RandomT
            // is set.
            if (!provider.GetService<IOptionService>().IsOptionSet(OptionId.RandomT))
            {
                ec.Add(Op1.Location, QCodeErrorId.E1001, OptionIdExtension.QcText(OptionId.RandomT));
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("RandomL_NE_Data_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
