/*
 * Recognises an assignment whose left side lists exactly two Reg8 operands and whose right side is
 * a binary operation between two Reg8 operands. It then emits one Xi_Xj_Xk_Multiple_Xl command.
 * Supports checks the shape. CreateInstance copies the operands into a new command in source
 * order. CollectInformation assigns configuration ids, plus interrupt ids when needed. Codegen
 * resolves every operand into h and l halves and passes a page and a name for each half.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{

    internal class AssignReg8MulReg8ToReg8Reg8 : Quaneno.QCode.Compiler.Model.IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// TargetH comes from the first entry of the left-hand list and TargetL from the last.
        /// SourceOp1 and SourceOp2 are the left and right operands of the binary expression.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// When true, each operand also receives the interrupt configuration id during
        /// CollectInformation.
        /// </summary>
        public bool ParentIsInterrupt { get; set; }

        public bool Supports(IExpression expr)
        {
            if (expr is AssignExpression)
            {
                var expr1 = (expr as AssignExpression).Lhs;
                var expr2 = (expr as AssignExpression).Rhs;

                if (expr1 is MultipleVariableExpression)
                {
                    var mExpr = expr1 as MultipleVariableExpression;
                    // With exactly two entries guaranteed, First and Last below and in
                    // CreateInstance refer to different targets.
                    if (mExpr.Operands.Count() != 2) return false;
                    if (mExpr.Operands.First().Type != SymbolType.Reg8) return false;
                    if (mExpr.Operands.Last().Type != SymbolType.Reg8) return false;

                    if (expr2 is IBinaryOperationExpression)
                    {
                        var bExpr = expr2 as IBinaryOperationExpression;

                        // Only Reg8 with Reg8 matches. There is no mixed case, so CreateInstance
                        // needs no reordering.
                        return (
                            bExpr.Lhs.Type == SymbolType.Reg8 && bExpr.Rhs.Type == SymbolType.Reg8);
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
            return false;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // These unchecked as-casts rely on Supports having returned true for the same
            // expression.
            var lhsHigh = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsHigh = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignReg8MulReg8ToReg8Reg8
            {
                TargetH = lhsHigh.Operands.First(),
                TargetL = lhsHigh.Operands.Last(),
                SourceOp1 = rhsHigh.Lhs,
                SourceOp2 = rhsHigh.Rhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var cfg = provider.GetService<Services.IProgramConfig>();
            // Each of the four register operands gets its normal id, and the interrupt id is added
            // only inside an interrupt.
            foreach (var operand in new[] { TargetH, TargetL, SourceOp1, SourceOp2 })
            {
                TempRegisterHelper.SetConfigId(operand, cfg);
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(operand, cfg);
                }
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // 因为重命名寄存器, 所以需要使用Service重新获取
            var regService = provider.GetService<Services.IRegisterService>();
            var cfgService = provider.GetService<Services.IOptionService>();

            // Four Reg8 operands give eight lookups, each with an "h" or "l" suffix. For example,
            // TargetH named A yields "Ah" and "Al".
            var targetHH = regService.GetRegisterByName(TargetH.RegisterValue + "h");
            var targetHL = regService.GetRegisterByName(TargetH.RegisterValue + "l");

            var targetLH = regService.GetRegisterByName(TargetL.RegisterValue + "h");
            var targetLL = regService.GetRegisterByName(TargetL.RegisterValue + "l");

            var sourceH = regService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var sourceL = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            var sourceH2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var sourceL2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // There are 16 arguments, as eight page-and-name pairs in this order: TargetH high,
            // TargetH low, TargetL high, TargetL low, SourceOp1 high, SourceOp1 low, SourceOp2
            // high, SourceOp2 low.
            var nyCode = new NyasmCommand("Xi_Xj_Xk_Multiple_Xl",
                CodegenHelper.AsPageExpression(targetHH.Page), new NyasmIdentifierExpression(TargetH.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetHL.Page), new NyasmIdentifierExpression(TargetH.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(targetLH.Page), new NyasmIdentifierExpression(TargetL.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetLL.Page), new NyasmIdentifierExpression(TargetL.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceH.Page), new NyasmIdentifierExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceL.Page), new NyasmIdentifierExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceH2.Page), new NyasmIdentifierExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceL2.Page), new NyasmIdentifierExpression(SourceOp2.RegisterValue + "L"));

            return nyCode;
        }
    }
}
