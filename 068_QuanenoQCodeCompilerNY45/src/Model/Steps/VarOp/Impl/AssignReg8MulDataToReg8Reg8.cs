/*
 * Recognises an assignment whose left side lists exactly two Reg8 operands and whose right side is
 * a binary operation between one Reg8 and one Data operand. It then emits one
 * Xi_Xj_Xk_Multiple_Data command. Supports decides whether an expression fits. CreateInstance
 * builds a new command with the operands in a fixed order. CollectInformation records
 * configuration ids for all four operands. Codegen splits each Reg8 into its h and l halves to
 * build the arguments.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8MulDataToReg8Reg8 : Quaneno.QCode.Compiler.Model.IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// TargetH is the first entry of the left-hand list and TargetL is the last. Because
        /// Supports demands exactly two entries, these are always two separate operands.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// After CreateInstance, SourceOp1 is the Reg8 factor and SourceOp2 is the Data factor, in
        /// whichever order they were written.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// When set, CollectInformation also assigns the interrupt configuration id to every
        /// operand.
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
                    // Rejecting any count other than two is what makes First and Last, here and in
                    // CreateInstance, name the two targets.
                    if (mExpr.Operands.Count() != 2) return false;
                    if (mExpr.Operands.First().Type != SymbolType.Reg8) return false;
                    if (mExpr.Operands.Last().Type != SymbolType.Reg8) return false;

                    if (expr2 is IBinaryOperationExpression)
                    {
                        var bExpr = expr2 as IBinaryOperationExpression;

                        // Both operand orders are accepted, so Reg8 with Data and Data with Reg8
                        // both match.
                        return (
                            (bExpr.Lhs.Type == SymbolType.Reg8 && bExpr.Rhs.Type == SymbolType.Data) ||
                            (bExpr.Lhs.Type == SymbolType.Data && bExpr.Rhs.Type == SymbolType.Reg8));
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
            // The as-casts are unchecked. Call this only on an expression for which Supports
            // returned true; otherwise a null is dereferenced.
            var lhsHigh = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsHigh = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // Example: for a right side of Data then Reg8, Lhs.Type is Data, so the second branch
            // runs. SourceOp1 takes the Reg8 from Rhs and SourceOp2 takes the Data from Lhs.
            return rhsHigh.Lhs.Type == SymbolType.Reg8
                ? new AssignReg8MulDataToReg8Reg8
                {
                    TargetH = lhsHigh.Operands.First(),
                    TargetL = lhsHigh.Operands.Last(),
                    SourceOp1 = rhsHigh.Lhs,
                    SourceOp2 = rhsHigh.Rhs
                }
                : new AssignReg8MulDataToReg8Reg8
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
            // All four operands get the normal id. The interrupt id is added on top only when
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

            // Each Reg8 needs two lookups, one per half, to get that half's page. The Data operand
            // needs none.
            var targetHH = regService.GetRegisterByName(TargetH.RegisterValue + "h");
            var targetHL = regService.GetRegisterByName(TargetH.RegisterValue + "l");

            var targetLH = regService.GetRegisterByName(TargetL.RegisterValue + "h");
            var targetLL = regService.GetRegisterByName(TargetL.RegisterValue + "l");

            var sourceH = regService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var sourceL = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // There are 13 arguments, as page-and-name pairs: TargetH's H and L halves, TargetL's
            // H and L halves, SourceOp1's H and L halves. The constant from SourceOp2 comes last.
            var nyCode = new NyasmCommand("Xi_Xj_Xk_Multiple_Data",
                CodegenHelper.AsPageExpression(targetHH.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetHL.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(targetLH.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetLL.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceH.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceL.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));

            return nyCode;
        }
    }
}
