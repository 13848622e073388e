/*
 * Matches an equality test between two Register8 operands and turns it into one NyasmCommand.
 * Supports screens candidate expressions. CreateInstance copies both operands from a matching
 * BinaryEqualExpression into a new instance. Codegen then reads those operands back to build the
 * command arguments from register pages and names.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    /// <summary>
    /// Represents 8-bit registers AA == BB comparation operation.
    /// </summary>
    internal class Reg8EqualReg8Condition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// This get-only auto-property has no initializer and is never assigned in this class, so
        /// every instance reports false.
        /// </summary>
        public override bool NeedPrecharge { get; }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            var eqExpr = expr as BinaryEqualExpression;

            // Both sides must be Register8. A Number or RegisterBit on either side makes this
            // class decline the expression.
            if (eqExpr.Op1.Type == SymbolType.Register8 &&
                 eqExpr.Op2.Type == SymbolType.Register8)
                return true;

            return false;
        }

        /// <summary>
        /// The expression must be a BinaryEqualExpression. Any other type makes the as-cast return
        /// null, and reading Op1 then throws NullReferenceException.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var eqExpr = expr as BinaryEqualExpression;

            return new Reg8EqualReg8Condition()
            {
                Op1 = eqExpr.Op1,
                Op2 = eqExpr.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            // For an operand named AA, this looks up the register AAl here and AAh on the next
            // line. Only each register's Page is used later.
            var reg_higher = registerSvc.GetRegisterByName(Op1.RegisterValue + "l");
            var reg_lower = registerSvc.GetRegisterByName(Op1.RegisterValue + "h");

            // The second operand is resolved the same way. That gives four page/name pairs in the
            // order Op1 "H", Op1 "L", Op2 "H", Op2 "L".
            var reg2_higher = registerSvc.GetRegisterByName(Op2.RegisterValue + "l");
            var reg2_lower = registerSvc.GetRegisterByName(Op2.RegisterValue + "h");

            //Xi_E_Xj
            return new NyasmCommand("Xi_E_Xj_Label",
                    CodegenHelper.AsPageExpression(reg_lower.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(reg_higher.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsPageExpression(reg2_lower.Page),
                    CodegenHelper.AsExpression(Op2.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(reg2_higher.Page),
                    CodegenHelper.AsExpression(Op2.RegisterValue + "L")
                );
        }
    }
}
