/*
 * Turns an assignment of the form "two Integer32 variables = Integer32 op Integer32" into one
 * Ri_Rj_Rk_DIVISION_Rl command. Supports accepts only a two-variable left side and Integer32 on
 * both sides of the binary expression. CreateInstance copies the operands, and CollectInformation
 * gives them configuration ids. Codegen emits a page/name pair for each of the four registers.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegDivRegToRegReg : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First variable of the left-hand list; it is emitted as the first page/name pair.
        /// </summary>
        public Operand TargetH      { get; set; }

        /// <summary>
        /// Last variable of the left-hand list; it is emitted as the second page/name pair.
        /// </summary>
        public Operand TargetL      { get; set; }

        public Operand SourceOp1    { get; set; }

        public Operand SourceOp2    { get; set; }

        /// <summary>
        /// CreateInstance does not set this, so it is false unless assigned before
        /// CollectInformation.
        /// </summary>
        public bool ParentIsInterrupt { get; set; }

        public bool Supports(IExpression expr)
        {
            if (expr is AssignExpression)
            {
                var lhs = (expr as AssignExpression).Lhs;
                var rhs = (expr as AssignExpression).Rhs;

                if (lhs is MultipleVariableExpression)
                {
                    var lhsmlt = lhs as MultipleVariableExpression;

                    // With exactly two entries required, First and Last below are the two separate
                    // targets.
                    if (lhsmlt.Operands.Count() != 2) return false;
                    if (lhsmlt.Operands.First().Type != SymbolType.Integer32) return false;
                    if (lhsmlt.Operands.Last().Type != SymbolType.Integer32) return false;

                    if (rhs is IBinaryOperationExpression)
                    {
                        var rhsbin = rhs as IBinaryOperationExpression;

                        // Both operands must be Integer32, which keeps this form apart from the
                        // data-number variants; the operator kind is not checked.
                        return rhsbin.Lhs.Type == SymbolType.Integer32 && rhsbin.Rhs.Type == SymbolType.Integer32;

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Depends on Supports having returned true, since the as casts are not checked and would
        /// yield null for other shapes.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsmlt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignRegDivRegToRegReg()
            {
                TargetH = lhsmlt.Operands.First(),
                TargetL = lhsmlt.Operands.Last(),
                SourceOp1 = rhsbin.Lhs,
                SourceOp2 = rhsbin.Rhs,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pgcfg = provider.GetService<IProgramConfig>();

            // All four operands get a configuration id, plus an interrupt id when
            // ParentIsInterrupt is true.
            foreach (Operand op in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 })
            {
                TempRegisterHelper.SetConfigId(op, pgcfg);
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(op, pgcfg);
                }
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }


        public INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rr = provider.GetService<IRegisterService>();
            IOptionService ro = provider.GetService<IOptionService>();


            // Each register is looked up by its full name, with no h or l suffix, and only its
            // Page is used.
            Register rrc1 = rr.GetRegisterByName(TargetH.RegisterValue);
            Register rrc2 = rr.GetRegisterByName(TargetL.RegisterValue);
            Register rrv1 = rr.GetRegisterByName(SourceOp1.RegisterValue);
            Register rrv2 = rr.GetRegisterByName(SourceOp2.RegisterValue);

            // Four page/name pairs in TargetH, TargetL, SourceOp1, SourceOp2 order; for targets A,
            // B and source C op D, the output is page(A), A, page(B), B, page(C), C, page(D), D.
            return new NyasmCommand("Ri_Rj_Rk_DIVISION_Rl",
                                    new INyasmExpression[]{ CodegenHelper.AsPageExpression(rrc1.Page),
                                                            new NyasmIdentifierExpression(TargetH.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            new NyasmIdentifierExpression(TargetL.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrv2.Page),
                                                            new NyasmIdentifierExpression(SourceOp2.RegisterValue), 
                                                           }
           );
        
        }
    }
}
