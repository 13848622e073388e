/*
 * Recognises a greater-or-equal comparison whose operands are both Register8 and emits one
 * NyasmCommand for it. Supports decides whether the expression fits. CreateInstance stores the
 * left and right operands as Op1 and Op2, and Codegen expands each into a page/name pair for its
 * "H" part and for its "L" part.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    /// <summary>
    /// Represents 8-bit registers AA >= BB comparation operation.
    /// </summary>
    internal class Reg8GreaterEqualReg8Condition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// No code here sets this property, so it stays at its default of false.
        /// </summary>
        public override bool NeedPrecharge { get; }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression))
                return false;

            var geqExpr = expr as BinaryGreaterOrEqualExpression;

            // Mixed operand types, such as a Register8 compared with a Number, are rejected here
            // and left to the Data variants.
            if (geqExpr.Op1.Type == SymbolType.Register8 &&
                 geqExpr.Op2.Type == SymbolType.Register8)
                return true;

            return false;
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // A non-BinaryGreaterOrEqualExpression argument makes the as-cast null, and the Op1
            // read then throws NullReferenceException.
            var geqExpr = expr as BinaryGreaterOrEqualExpression;

            return new Reg8GreaterEqualReg8Condition()
            {
                Op1 = geqExpr.Op1,
                Op2 = geqExpr.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            // Given Op1 AA and Op2 BB, this looks up AAl, AAh, BBl and BBh. Only their Page values
            // are emitted, each one beside the matching "H" or "L" name.
            var reg_higher = registerSvc.GetRegisterByName(Op1.RegisterValue + "l");
            var reg_lower = registerSvc.GetRegisterByName(Op1.RegisterValue + "h");

            var reg2_higher = registerSvc.GetRegisterByName(Op2.RegisterValue + "l");
            var reg2_lower = registerSvc.GetRegisterByName(Op2.RegisterValue + "h");

            //Xi_GE_Xj
            return new NyasmCommand("Xi_GE_Xj_Label",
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
