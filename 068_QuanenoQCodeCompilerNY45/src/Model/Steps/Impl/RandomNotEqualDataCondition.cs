/*
 * Turns an inequality between the random function and a number, in either order, into one Nyasm
 * command. Supports recognises the shape and CreateInstance puts the function in Op1. Validate
 * checks that Random is set and that the number does not exceed it, and Codegen emits
 * Random_NE_Data_Label with the number.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class RandomNotEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The whole name must equal random ignoring case, so randomh and randoml do not match
            // here.
            return expr is BinaryNotEqualExpression && 
                   (((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("random", (expr as BinaryNotEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Function && String.Compare("random",
                        (expr as BinaryNotEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Must follow a successful Supports check, since the cast gives null for other types;
            // 6 != random becomes Op1 random, Op2 6.
            var binaryEqualExpression = expr as BinaryNotEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new RandomNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new RandomNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op2,
                    Op2 = binaryEqualExpression.Op1
                };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var optionService = provider.GetService<IOptionService>();
            // This uses Random being 0 rather than the RandomT option, and nothing returns early,
            // so with Random 0 a comparison such as random != 3 reports E1001 and then E1003,
            // since 3 > 0.
            if (optionService.Random == 0)
            {
                ec.Add(Op1.Type == SymbolType.Function ? Op1.Location : Op2.Location, QCodeErrorId.E1001, OptionIdExtension.QcText(OptionId.RandomT));
            }

            // Op1.Type picks the number and the location here, so this check does not rely on the
            // operand order. With Random 7, random != 9 adds E1003 and random != 7 does not.
            if ((Op1.Type == SymbolType.Number ? Op1.NumberValue : Op2.NumberValue) > optionService.Random)
            {
                ec.Add(Op1.Type == SymbolType.Function ? Op1.Location : Op2.Location, QCodeErrorId.E1003);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Random_NE_Data_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
