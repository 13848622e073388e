/*
 * Turns an equality test between the special word random and a scalar, written in either order,
 * into a condition command. Supports accepts that shape. CreateInstance puts the random word in
 * Op1 and the scalar in Op2. Validate checks the scalar against the configured random option, and
 * Codegen emits one command whose only argument is the scalar. Codegen reads Op2 without checking
 * its type, so it relies on the order CreateInstance sets.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    class RandomEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// It has no initializer and no setter, so it reads false on every instance.
        /// </summary>
        public override bool NeedPrecharge { get; }
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
            {
                return false;
            }
            var cmpExpr = expr as BinaryEqualExpression;
            // The word is matched with ignoreCase set, so Random and RANDOM match too; the other
            // side must be of type Scalar.
            return (cmpExpr.Op1.Type == SymbolType.SpecialWord && String.Compare("random", cmpExpr.Op1.RegisterValue, true)==0 && cmpExpr.Op2.Type == SymbolType.Scalar)
                || (cmpExpr.Op1.Type == SymbolType.Scalar && cmpExpr.Op2.Type == SymbolType.SpecialWord && String.Compare("random", cmpExpr.Op2.RegisterValue, true) == 0);
        }
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryEqualExpression;
            if (e.Op1.Type == SymbolType.SpecialWord)
            {
                return new RandomEqualDataCondition { Op1 = e.Op1, Op2 = e.Op2 };
            }
            else
            {
                return new RandomEqualDataCondition { Op1 = e.Op2, Op2 = e.Op1 };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var optService = provider.GetService<IOptionService>();
            if (optService.Random == 0)
            {
                ec.Add((Op1.Type==SymbolType.SpecialWord?Op1.Location:Op2.Location), QCodeErrorId.QcOptionValuePatternErr, OptionId.Random.QcText());
            }
            // Example: with the option at 7, random == 9 is reported because 9 > 7, while random
            // == 7 passes; an option of 0 also reports any scalar above 0.
            if ((Op1.Type == SymbolType.SpecialWord ? Op2.NumberValue : Op1.NumberValue) > optService.Random)
            {
                ec.Add((Op1.Type == SymbolType.SpecialWord ? Op1.Location : Op2.Location), QCodeErrorId.QcRandonOut);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Random_E_Data_LABEL", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(Op2.NumberValue)
            });
        }
    }
}
