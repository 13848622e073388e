/*
 * Recognises an assignment whose left side lists exactly two plain Reg operands and whose right
 * side is a binary operation between one Reg and one Data operand. It then emits one
 * Ri_Rj_Rk_Multiple_Data command. Supports checks the shape. CreateInstance builds a new command
 * with the Reg factor always in SourceOp1. CollectInformation assigns configuration ids. Codegen
 * looks up each register by its plain name for its page.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegMulDataToRegReg : Quaneno.QCode.Compiler.Model.IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// TargetH is the first entry of the left-hand list and TargetL is the last. After
        /// CreateInstance, SourceOp1 is the Reg factor and SourceOp2 is the Data factor.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// When set, every operand also gets the interrupt configuration id.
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
                    // Any count other than two is rejected, so First and Last are distinct
                    // targets.
                    if (mExpr.Operands.Count() != 2) return false;
                    if (mExpr.Operands.First().Type != SymbolType.Reg) return false;
                    if (mExpr.Operands.Last().Type != SymbolType.Reg) return false;

                    if (expr2 is IBinaryOperationExpression)
                    {
                        var bExpr = expr2 as IBinaryOperationExpression;

                        // Either operand order is accepted, so Data with Reg matches as well as
                        // Reg with Data.
                        return (
                            (bExpr.Lhs.Type == SymbolType.Reg && bExpr.Rhs.Type == SymbolType.Data) ||
                            (bExpr.Lhs.Type == SymbolType.Data && bExpr.Rhs.Type == SymbolType.Reg));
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
            // The casts are unchecked; call this only after Supports returned true for the same
            // expression.
            var lhsHigh = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsHigh = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // Example: for Data then Reg, Lhs.Type is Data, so the second branch swaps them. The
            // Reg from Rhs becomes SourceOp1 and the Data from Lhs becomes SourceOp2.
            return rhsHigh.Lhs.Type == SymbolType.Reg
                ? new AssignRegMulDataToRegReg
                {
                    TargetH = lhsHigh.Operands.First(),
                    TargetL = lhsHigh.Operands.Last(),
                    SourceOp1 = rhsHigh.Lhs,
                    SourceOp2 = rhsHigh.Rhs
                }
                : new AssignRegMulDataToRegReg
                {
                    TargetH = lhsHigh.Operands.First(),
                    TargetL = lhsHigh.Operands.Last(),
                    SourceOp1 = rhsHigh.Rhs,
                    SourceOp2 = rhsHigh.Lhs
                };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var cfg = provider.GetService<Services.IProgramConfig>();
            // The interrupt id is assigned in addition to the normal id, and only when
            // ParentIsInterrupt is true.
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

            // Three lookups by plain name are enough, because the Data operand has no register
            // page.
            var targetH = regService.GetRegisterByName(TargetH.RegisterValue);
            var targetL = regService.GetRegisterByName(TargetL.RegisterValue);
            var sourceH = regService.GetRegisterByName(SourceOp1.RegisterValue);

            // There are seven arguments: page and name for TargetH, TargetL and SourceOp1, then
            // the constant from SourceOp2.
            var nyCode = new NyasmCommand("Ri_Rj_Rk_Multiple_Data",
                CodegenHelper.AsPageExpression(targetH.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsPageExpression(targetL.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsPageExpression(sourceH.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));

            return nyCode;
        }
    }
}
