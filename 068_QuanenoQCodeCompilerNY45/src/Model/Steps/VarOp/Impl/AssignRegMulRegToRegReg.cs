/*
 * Recognises an assignment whose left side lists exactly two plain Reg operands and whose right
 * side is a binary operation between two plain Reg operands. It then emits one
 * Ri_Rj_Rk_Multiple_Rl command. Supports checks the shape. CreateInstance copies the operands in
 * source order. CollectInformation assigns configuration ids, including interrupt ids when
 * flagged. Codegen passes a page and a name for each of the four registers.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{

    internal class AssignRegMulRegToRegReg : Quaneno.QCode.Compiler.Model.IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// TargetH and TargetL are the first and last entries of the left-hand list. SourceOp1 and
        /// SourceOp2 are the binary expression's left and right operands.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// When true, CollectInformation also gives each operand the interrupt configuration id.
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
                    // Exactly two targets are required, so First and Last never coincide.
                    if (mExpr.Operands.Count() != 2) return false;
                    if (mExpr.Operands.First().Type != SymbolType.Reg) return false;
                    if (mExpr.Operands.Last().Type != SymbolType.Reg) return false;

                    if (expr2 is IBinaryOperationExpression)
                    {
                        var bExpr = expr2 as IBinaryOperationExpression;

                        // Only Reg with Reg matches, so no operand swap is needed in
                        // CreateInstance.
                        return (
                            (bExpr.Lhs.Type == SymbolType.Reg && bExpr.Rhs.Type == SymbolType.Reg));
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
            // These unchecked casts assume Supports already accepted the expression.
            var lhsHigh = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsHigh = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignRegMulRegToRegReg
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
            // All four operands receive the normal id. The interrupt id is added only for commands
            // inside an interrupt.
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

            // Each plain register is looked up by its own name to get the page that precedes it in
            // the command.
            var targetH = regService.GetRegisterByName(TargetH.RegisterValue);
            var targetL = regService.GetRegisterByName(TargetL.RegisterValue);
            var source1 = regService.GetRegisterByName(SourceOp1.RegisterValue);
            var source2 = regService.GetRegisterByName(SourceOp2.RegisterValue);

            // There are eight arguments, as page-and-name pairs in order: TargetH, TargetL,
            // SourceOp1, SourceOp2.
            var nyCode = new NyasmCommand("Ri_Rj_Rk_Multiple_Rl",
                CodegenHelper.AsPageExpression(targetH.Page), new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsPageExpression(targetL.Page), new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsPageExpression(source1.Page), new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(source2.Page), new NyasmIdentifierExpression(SourceOp2.RegisterValue));

            return nyCode;
        }
    }
}
