/*
 * Matches an equality test between a single register bit and a one-bit number, accepted in either
 * order, and emits one NyasmCommand. Supports checks the operand types and the number's width.
 * CreateInstance puts the RegisterBit in Op1 and the number in Op2. Codegen chooses the command
 * label from the number and passes the register's page, name and bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    /// <summary>
    /// AAr==n 操作等效指令
    /// </summary>
    internal class RegBitEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override bool NeedPrecharge { get; }


        /// <summary>
        /// 判定表达式树是否符合AA
        /// </summary>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            var eqExpr = expr as BinaryEqualExpression;

            // Exactly one side must be RegisterBit and the other a Number. For example, AAr == 0
            // and 0 == AAr pass, while two bits or two numbers are rejected.
            if (!((eqExpr.Op1.Type == SymbolType.RegisterBit && eqExpr.Op2.Type == SymbolType.Number)|| //AAr==0
                (eqExpr.Op1.Type == SymbolType.Number && eqExpr.Op2.Type == SymbolType.RegisterBit)))//0==AAr
                return false;

            // The numeric side must have BitWidth 1 or less. A wider constant, such as one with
            // BitWidth 2, makes the expression unsupported.
            if (eqExpr.Op2.Type == SymbolType.Number && eqExpr.Op2.BitWidth > 1)
                return false;
            if (eqExpr.Op1.Type == SymbolType.Number && eqExpr.Op1.BitWidth > 1)
                return false;

            return true;
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var eqExpr = expr as BinaryEqualExpression;

            // When the bit is on the right, the operands are swapped, so 1 == AAr is stored as Op1
            // = AAr, Op2 = 1.
            if(eqExpr.Op1.Type == SymbolType.RegisterBit)
                return new RegBitEqualDataCondition() { Op1 = eqExpr.Op1, Op2 = eqExpr.Op2 };

            return new RegBitEqualDataCondition() { Op1 = eqExpr.Op2, Op2 = eqExpr.Op1 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            // The register is looked up by Op1.RegisterValue with no suffix, unlike the Register8
            // classes. Only its Page is used.
            var reg_higher = registerSvc.GetRegisterByName(Op1.RegisterValue);

            string labelName = "";
            // NumberValue 0 selects "Ri@n_0_Label" and NumberValue 1 selects "Ri@n_1_Label".
            if (Op2.NumberValue == 0)
                labelName = "Ri@n_0_Label";
            else if (Op2.NumberValue == 1)
                labelName = "Ri@n_1_Label";

            // The arguments are the register's page, its name, and Op1.RegisterBitValue, in that
            // order.
            return new NyasmCommand(labelName,
                                        CodegenHelper.AsPageExpression(reg_higher.Page),
                                            CodegenHelper.AsExpression(Op1.RegisterValue),
                                                CodegenHelper.AsExpression(Op1.RegisterBitValue)
                                    );
        }
    }
}
