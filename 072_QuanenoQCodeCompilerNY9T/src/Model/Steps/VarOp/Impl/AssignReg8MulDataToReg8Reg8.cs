/*
 * Matches an assignment of a binary operation between a REGISTER8 operand and a NUMBER to a pair
 * of REGISTER8 targets, and emits it as one Xi_Xj_Xk_Multiple_Data command. Supports only inspects
 * an expression. CreateInstance is then called on a matching expression and returns a new instance
 * holding the four operands. On that instance, CollectInformation records the operands' config ids
 * and Codegen builds the command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8MulDataToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// First assignment target. The h and l halves of its register supply the first two
        /// page/name pairs in Codegen.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// After CreateInstance this always holds the REGISTER8 operand, whichever side it was
        /// written on.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        /// <summary>
        /// After CreateInstance this always holds the NUMBER operand; only its NumberValue is
        /// emitted.
        /// </summary>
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

            // The register and the number are accepted in either order, for example r op 3 or 3 op
            // r.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.NUMBER) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER && op2.NY9TType == NY9TSymbolType.REGISTER8);
        }

        /// <summary>
        /// Assumes Supports returned true for ex, because these casts are not checked again.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsMul = (((AssignExpression)(ex)).Lhs as MultipleVariableExpression);
            var rhsOp = (((AssignExpression)(ex)).Rhs as IBinaryOperationExpression);

            // Puts the register into SourceOp1 in both cases. For a, b = 3 op x, the else branch
            // stores x as SourceOp1 and 3 as SourceOp2.
            if ((rhsOp.Lhs as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER8)
            {
                return new AssignReg8MulDataToReg8Reg8()
                {
                    TargetH = lhsMul.Operands.First(),
                    TargetL = lhsMul.Operands.Last(),
                    SourceOp1 = rhsOp.Lhs,
                    SourceOp2 = rhsOp.Rhs
                };
            }
            else
            {
                return new AssignReg8MulDataToReg8Reg8()
                {
                    TargetH = lhsMul.Operands.First(),
                    TargetL = lhsMul.Operands.Last(),
                    SourceOp1 = rhsOp.Rhs,
                    SourceOp2 = rhsOp.Lhs
                };
            }
        }

        /// <summary>
        /// Flattens the config ids that TempRegisterHelper returns for each of the four operands
        /// and sets every one in the program config. An operand that yields no ids adds nothing.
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

            // Lookups use lowercase h/l suffixes, while the emitted names use uppercase H/L. For a
            // target x1, the code looks up x1h and x1l but emits x1H and x1L.
            var regH = rs.GetRegisterByName($"{TargetH.RegisterValue}h");
            var regL = rs.GetRegisterByName($"{TargetH.RegisterValue}l");

            var regHPage = rs.GetRegisterByName($"{TargetL.RegisterValue}h");
            var regLPage = rs.GetRegisterByName($"{TargetL.RegisterValue}l");

            var sr1HPage = rs.GetRegisterByName($"{SourceOp1.RegisterValue}h");
            var sr1LPage = rs.GetRegisterByName($"{SourceOp1.RegisterValue}l");

            // Arguments come as page/name pairs, high half then low half, for TargetH, TargetL and
            // SourceOp1, followed by the number: thirteen expressions in all.
            return new NyasmCommand($"Xi_Xj_Xk_Multiple_Data",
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

                    CodegenHelper.AsExpression($"{SourceOp2.NumberValue}"),
            });
        }
    }
}
