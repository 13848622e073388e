/*
 * Turns a randoml == number comparison, with the function on either side, into one Nyasm command
 * carrying the number. Supports checks the shape and CreateInstance orders the operands function
 * first. Validate needs RandomT, and Codegen emits RandomL_E_Data_Label.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class RandomLEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // randoml is matched ignoring case and must face a Number symbol; a function against a
            // function, or a number against a number, does not match.
            return expr is BinaryEqualExpression &&
                   (((expr as BinaryEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("randoml", (expr as BinaryEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryEqualExpression).Op2.Type == SymbolType.Function && String.Compare("randoml",
                        (expr as BinaryEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Valid only after Supports has accepted expr, since the as cast gives null for other
            // types. For example, 4 == RandomL yields Op1 RandomL and Op2 4, the order Codegen
            // relies on.
            var binaryEqualExpression = expr as BinaryEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new RandomLEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new RandomLEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op2,
                    Op2 = binaryEqualExpression.Op1
                };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            // Only the RandomT option is checked here; no lower bound on the Random setting
            // applies to randoml.
            if (!provider.GetService<IOptionService>().IsOptionSet(OptionId.RandomT))
            {
                ec.Add(Op1.Location, QCodeErrorId.E1001, OptionIdExtension.QcText(OptionId.RandomT));
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("RandomL_E_Data_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
