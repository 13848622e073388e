/*
 * Handles a not-equal comparison between one identifier and one number and emits a
 * M_QCI_JmpVarNeqDat macro call that jumps along TruePath. Supports accepts either operand order.
 * CreateInstance normalizes it so the identifier lands in Op1 and the number in Op2. Codegen
 * relies on that order when it reads Op1's register and Op2's number.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Xml.Serialization;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class Reg8NotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression)) return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;

            // && binds tighter than ||, so this reads as identifier-then-number or
            // number-then-identifier. Identifier against identifier is matched by
            // Reg8NotEqualReg8Condition's Supports instead.
            return bexpr.Op1.Type == SymbolType.Identifier && bexpr.Op2.Type == SymbolType.Number || bexpr.Op1.Type == SymbolType.Number && bexpr.Op2.Type == SymbolType.Identifier;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            {
                // Swapping is safe because not-equal is symmetric: 5 != x becomes Op1 = x, Op2 =
                // 5.
                if (bexpr.Op1.Type == SymbolType.Identifier)
                {
                    return new Reg8NotEqualDataCondition()
                    {
                        Op1 = bexpr.Op1,
                        Op2 = bexpr.Op2,
                    };
                }
                else
                    return new Reg8NotEqualDataCondition()
                    {
                        Op1 = bexpr.Op2,
                        Op2 = bexpr.Op1,
                    };


            }
        }

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();
            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue + "l");
            // The fixed 0 appended after the path parameters becomes the last macro argument,
            // which none of the other conditions here add.
            return new NyasmCommand("M_QCI_JmpVarNeqDat",
                new INyasmExpression[] { CodegenHelper.AsExpression(1), this.FBG, CodegenHelper.AsExpression(regop1.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue) }
                .Concat(PathUtils.ConvertToPathParameter(provider, TruePath)).Concat(new INyasmExpression[] { CodegenHelper.AsExpression(0) }));
        }




        #endregion
    }
}
