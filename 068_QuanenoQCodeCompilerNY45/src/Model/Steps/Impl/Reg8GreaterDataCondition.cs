/*
 * Matches a greater-than test with a Register8 on the left and a Number on the right, and emits a
 * single NyasmCommand for it. Supports screens the expression, and CreateInstance copies the
 * operands in their given order. Codegen expands the register into two page/name pairs and appends
 * the number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class Reg8GreaterDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// This property is never assigned here, so it reads false for every instance.
        /// </summary>
        public override bool NeedPrecharge { get; }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterExpression))
                return false;

            var geqExpr = expr as BinaryGreaterExpression;

            // Operand order matters. A Number on the left, as in 5 > AA, is rejected, because
            // CreateInstance has no branch that swaps the operands.
            if (geqExpr.Op1.Type == SymbolType.Register8 &&  
                 geqExpr.Op2.Type == SymbolType.Number)
                return true;

            return false;
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // The expression must be a BinaryGreaterExpression. Otherwise the as-cast gives null
            // and the property access throws.
            var geqExpr = expr as BinaryGreaterExpression;

            return new Reg8GreaterDataCondition()
            {
                Op1 = geqExpr.Op1,
                Op2 = geqExpr.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            // For register AA, the registers AAl and AAh are fetched only for their pages. The
            // emitted arguments are: page of AAh, "AAH", page of AAl, "AAL", then Op2.NumberValue.
            var reg_higher = registerSvc.GetRegisterByName(Op1.RegisterValue+"l");
            var reg_lower = registerSvc.GetRegisterByName(Op1.RegisterValue+"h");

            //Xi_G_Data
            return new NyasmCommand("Xi_G_Data_Label",
                                        CodegenHelper.AsPageExpression(reg_lower.Page),
                                            CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                                                CodegenHelper.AsPageExpression(reg_higher.Page),
                                                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                                                         CodegenHelper.AsExpression(Op2.NumberValue)
                                    );
        }
    }
}
