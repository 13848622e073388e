/*
 * Matches an assignment of a binary operation between a REGISTER operand and a NUMBER to two
 * REGISTER targets, and emits it as one Ri_Rj_Rk_Multiple_Data command. Supports only inspects an
 * expression. CreateInstance builds a new instance with the register placed first.
 * CollectInformation records the config ids of the operands. Codegen emits each register by its
 * plain name together with its page.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegMulDataToRegReg : IOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;

            var lhs = ((expr as AssignExpression)).Lhs;
            var rhs = ((expr as AssignExpression)).Rhs;

            if (!(lhs is MultipleVariableExpression)) return false;
            var lhsMul = (lhs as MultipleVariableExpression);

            // Exactly two targets are required, so First and Last pick two different positions.
            if (lhsMul.Operands.Count() != 2) return false;
            var target1 = lhsMul.Operands.First() as NY9TOperand;
            var target2 = lhsMul.Operands.Last() as NY9TOperand;

            if (target1.NY9TType != NY9TSymbolType.REGISTER) return false;
            if (target2.NY9TType != NY9TSymbolType.REGISTER) return false;

            if (!(rhs is IBinaryOperationExpression)) return false;
            var rhsOp = (rhs as IBinaryOperationExpression);

            var op1 = rhsOp.Lhs as NY9TOperand;
            var op2 = rhsOp.Rhs as NY9TOperand;

            // The register and the number are accepted in either order.
            return (op1.NY9TType == NY9TSymbolType.REGISTER && op2.NY9TType == NY9TSymbolType.NUMBER) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER && op2.NY9TType == NY9TSymbolType.REGISTER);
        }

        /// <summary>
        /// Assumes Supports returned true for ex, because these casts are not checked again.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsMul = (((AssignExpression)(ex)).Lhs as MultipleVariableExpression);
            var rhsOp = (((AssignExpression)(ex)).Rhs as IBinaryOperationExpression);

            // Makes the register the first source in both branches. For a, b = 7 op r, the else
            // branch stores r as SourceOp1 and 7 as SourceOp2.
            if ((rhsOp.Lhs as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER)
            {
                return new AssignRegMulDataToRegReg()
                {
                    TargetH = lhsMul.Operands.First(),
                    TargetL = lhsMul.Operands.Last(),
                    SourceOp1 = rhsOp.Lhs,
                    SourceOp2 = rhsOp.Rhs
                };
            }
            else
            {
                return new AssignRegMulDataToRegReg()
                {
                    TargetH = lhsMul.Operands.First(),
                    TargetL = lhsMul.Operands.Last(),
                    SourceOp1 = rhsOp.Rhs,
                    SourceOp2 = rhsOp.Lhs
                };
            }
        }

        /// <summary>
        /// Sets in the program config every config id that TempRegisterHelper returns for the four
        /// operands. An operand that yields none adds nothing.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var p = provider.GetService<IProgramConfig>();
            foreach (var cs in
                new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                p.Set(cs);
            }
        }

        /// <summary>
        /// Reports no errors; the shape checks for this command are the ones in Supports.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        { }


        public INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            IOptionService o = provider.GetService<IOptionService>();
            // Unlike the REGISTER8 variants, registers are looked up under their own names with no
            // h/l suffix.
            var regH = rs.GetRegisterByName($"{TargetH.RegisterValue}");
            var regL = rs.GetRegisterByName($"{TargetL.RegisterValue}");
            var sr1Page = rs.GetRegisterByName($"{SourceOp1.RegisterValue}");
            // Seven arguments: a page/name pair for TargetH, TargetL and SourceOp1, then the
            // number.
            return new NyasmCommand($"Ri_Rj_Rk_Multiple_Data",
                new INyasmExpression[]{
                    CodegenHelper.AsPageExpression(regH.Page),
                    CodegenHelper.AsExpression($"{TargetH.RegisterValue}"),
                    CodegenHelper.AsPageExpression(regL.Page),
                    CodegenHelper.AsExpression($"{TargetL.RegisterValue}"),
                    CodegenHelper.AsPageExpression(sr1Page.Page),
                    CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}"),
                    CodegenHelper.AsExpression($"{SourceOp2.NumberValue}"),
            });
        }
    }
}
