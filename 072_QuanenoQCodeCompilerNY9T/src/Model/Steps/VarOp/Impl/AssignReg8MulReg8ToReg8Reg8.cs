/*
 * Matches an assignment of a binary operation between two REGISTER8 operands to a pair of
 * REGISTER8 targets, and emits it as one Xi_Xj_Xk_Multiple_Xl command. Supports only inspects an
 * expression. CreateInstance is then called on a matching expression and returns a new instance
 * holding the four operands. On that instance, CollectInformation records their config ids and
 * Codegen expands each register into its high and low halves.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8MulReg8ToReg8Reg8 : IOperandCommand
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

            if (target1.NY9TType != NY9TSymbolType.REGISTER8) return false;
            if (target2.NY9TType != NY9TSymbolType.REGISTER8) return false;

            if (!(rhs is IBinaryOperationExpression)) return false;
            var rhsOp = (rhs as IBinaryOperationExpression);

            var op1 = rhsOp.Lhs as NY9TOperand;
            var op2 = rhsOp.Rhs as NY9TOperand;

            // Both sides must be REGISTER8, so there is no mixed-order case to handle.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8);
        }

        /// <summary>
        /// Assumes Supports returned true for ex. Operands keep their written order: for a, b = x
        /// op y, x becomes SourceOp1 and y becomes SourceOp2.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsMul = (((AssignExpression)(ex)).Lhs as MultipleVariableExpression);
            var rhsOp = (((AssignExpression)(ex)).Rhs as IBinaryOperationExpression);


            return new AssignReg8MulReg8ToReg8Reg8()
            {
                TargetH = lhsMul.Operands.First(),
                TargetL = lhsMul.Operands.Last(),
                SourceOp1 = rhsOp.Lhs,
                SourceOp2 = rhsOp.Rhs
            };
        }

        /// <summary>
        /// Sets in the program config every config id that TempRegisterHelper returns for the four
        /// operands. An operand that yields none adds nothing.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var p = provider.GetService<IProgramConfig>();
            foreach (var cs in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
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

            // Each register is looked up under its lowercase h and l names only to get their
            // pages. The emitted names use uppercase H and L, for example y2h is looked up but y2H
            // is emitted.
            var regH = rs.GetRegisterByName($"{TargetH.RegisterValue}h");
            var regL = rs.GetRegisterByName($"{TargetH.RegisterValue}l");

            var regHPage = rs.GetRegisterByName($"{TargetL.RegisterValue}h");
            var regLPage = rs.GetRegisterByName($"{TargetL.RegisterValue}l");


            var sr1HPage = rs.GetRegisterByName($"{SourceOp1.RegisterValue}h");
            var sr1LPage = rs.GetRegisterByName($"{SourceOp1.RegisterValue}l");

            var sr2HPage = rs.GetRegisterByName($"{SourceOp2.RegisterValue}h");
            var sr2LPage = rs.GetRegisterByName($"{SourceOp2.RegisterValue}l");

            // Sixteen arguments: a high page/name pair and a low page/name pair for TargetH,
            // TargetL, SourceOp1 and SourceOp2, in that order.
            return new NyasmCommand($"Xi_Xj_Xk_Multiple_Xl",
                new INyasmExpression[]{
                    CodegenHelper.AsPageExpression(regH.Page),
                    CodegenHelper.AsExpression($"{TargetH.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(regL.Page),
                    CodegenHelper.AsExpression($"{TargetH.RegisterValue}L"),

                    CodegenHelper.AsPageExpression(regHPage.Page),
                    CodegenHelper.AsExpression($"{TargetL.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(regLPage.Page),
                    CodegenHelper.AsExpression($"{TargetL.RegisterValue}L"),

                    CodegenHelper.AsPageExpression(sr1HPage.Page),
                    CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(sr1LPage.Page),
                    CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}L"),

                    CodegenHelper.AsPageExpression(sr2HPage.Page),
                    CodegenHelper.AsExpression($"{SourceOp2.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(sr2LPage.Page),
                    CodegenHelper.AsExpression($"{SourceOp2.RegisterValue}L"),
            });
        }
    }
}
