/*
 * Matches a not-equal test between a Register8 and a Number, accepted in either order, and emits
 * one NyasmCommand. Supports admits both orders. CreateInstance normalises the operands so the
 * register is always Op1 and the number Op2. Codegen depends on that normalisation, because it
 * reads Op1.RegisterValue and Op2.NumberValue.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class Reg8NotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// This property is unassigned, so every instance reports false.
        /// </summary>
        public override bool NeedPrecharge { get; }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
                return false;

            var eqExpr = expr as BinaryNotEqualExpression;

            // Both orders are accepted. For example, AA != 3 and 3 != AA both return true.
            if ((eqExpr.Op1.Type == SymbolType.Register8 &&
                 eqExpr.Op2.Type == SymbolType.Number)
                   || (eqExpr.Op1.Type == SymbolType.Number &&
                 eqExpr.Op2.Type == SymbolType.Register8)
                )
                return true;

            return false;
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var eqExpr = expr as BinaryNotEqualExpression;

            // If the register is on the left, the operands are kept as given. Otherwise they are
            // swapped, so 3 != AA becomes Op1 = AA, Op2 = 3.
            if (eqExpr.Op1.Type == SymbolType.Register8)
            {
                return new Reg8NotEqualDataCondition()
                {
                    Op1 = eqExpr.Op1,
                    Op2 = eqExpr.Op2
                };
            }

            // This branch is reached only when Op1 is not Register8. After a successful Supports,
            // that means Op1 is the Number.
            return new Reg8NotEqualDataCondition()
            {
                Op1 = eqExpr.Op2,
                Op2 = eqExpr.Op1
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            // The register lookups use the normalised Op1. For AA != 3, they fetch AAl and AAh,
            // and the command receives the two page/name pairs followed by 3.
            var reg_higher = registerSvc.GetRegisterByName(Op1.RegisterValue + "l");
            var reg_lower = registerSvc.GetRegisterByName(Op1.RegisterValue + "h");

            //Xi_NE_Data
            return new NyasmCommand("Xi_NE_Data_Label",
                                        CodegenHelper.AsPageExpression(reg_lower.Page),
                                            CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                                                CodegenHelper.AsPageExpression(reg_higher.Page),
                                                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                                                         CodegenHelper.AsExpression(Op2.NumberValue)
                                    );
        }
    }
}
