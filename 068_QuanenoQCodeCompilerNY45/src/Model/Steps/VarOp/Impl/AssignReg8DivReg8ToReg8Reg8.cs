/*
 * Turns an assignment of the form "two Integer8 variables = Integer8 op Integer8" into one
 * Xi_Xj_Xk_DIVISION_Xl command. Supports checks that all four operands are Integer8 and that the
 * left side lists exactly two variables. CreateInstance copies the operands into a fresh object,
 * and CollectInformation assigns configuration ids to all four. Codegen splits each operand into a
 * high and a low register and emits eight page/name pairs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8DivReg8ToReg8Reg8 : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First variable of the left-hand list; its halves are emitted first.
        /// </summary>
        public Operand TargetH      { get; set; }

        /// <summary>
        /// Last variable of the left-hand list; its halves are emitted after TargetH's.
        /// </summary>
        public Operand TargetL      { get; set; }

        public Operand SourceOp1    { get; set; }

        public Operand SourceOp2    { get; set; }

        /// <summary>
        /// Defaults to false because CreateInstance does not copy it; it must be set before
        /// CollectInformation to add interrupt ids.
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

                    // Rejecting other lengths guarantees that First and Last below are the two
                    // distinct targets.
                    if (lhsmlt.Operands.Count() != 2) return false;
                    if (lhsmlt.Operands.First().Type != SymbolType.Integer8) return false;
                    if (lhsmlt.Operands.Last().Type != SymbolType.Integer8) return false;

                    if (rhs is IBinaryOperationExpression)
                    {
                        var rhsbin = rhs as IBinaryOperationExpression;

                        // Both sides of the binary expression must be Integer8, so this form never
                        // overlaps the DataNumber variant in the neighbouring class; the operator
                        // kind is not inspected.
                        return rhsbin.Lhs.Type == SymbolType.Integer8 && rhsbin.Rhs.Type == SymbolType.Integer8;

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Casts without checks and so depends on a prior true result from Supports; any other
        /// expression shape leads to a NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsmlt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignReg8DivReg8ToReg8Reg8()
            {
                TargetH = lhsmlt.Operands.First(),
                TargetL = lhsmlt.Operands.Last(),
                SourceOp1 = rhsbin.Lhs,
                SourceOp2 = rhsbin.Rhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pgcfg = provider.GetService<IProgramConfig>();

            // Each operand gets a normal configuration id and, when ParentIsInterrupt is true, an
            // interrupt id as well.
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


            // Eight lookups, one per half of each of the four operands, found by appending a
            // lowercase h or l; only the Page of each result is used.
            Register rrc1 = rr.GetRegisterByName(TargetH.RegisterValue + "h");
            Register rrc2 = rr.GetRegisterByName(TargetH.RegisterValue + "l");
            Register rrc3 = rr.GetRegisterByName(TargetL.RegisterValue + "h");
            Register rrc4 = rr.GetRegisterByName(TargetL.RegisterValue + "l");
            Register rrv1 = rr.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register rrv2 = rr.GetRegisterByName(SourceOp1.RegisterValue + "l");
            Register rrv3 = rr.GetRegisterByName(SourceOp2.RegisterValue + "h");
            Register rrv4 = rr.GetRegisterByName(SourceOp2.RegisterValue + "l");


            // Emits sixteen arguments: for each operand in TargetH, TargetL, SourceOp1, SourceOp2
            // order, the high half's page and name, then the low half's. For a register value X0,
            // the names written are X0H and X0L, while the lookups used X0h and X0l.
            return new NyasmCommand("Xi_Xj_Xk_DIVISION_Xl",
                                    new INyasmExpression[]{ CodegenHelper.AsPageExpression(rrc1.Page),
                                                            new NyasmIdentifierExpression (TargetH.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            new NyasmIdentifierExpression (TargetH.RegisterValue + "L"),
                                                            CodegenHelper.AsPageExpression(rrc3.Page),
                                                            new NyasmIdentifierExpression (TargetL.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrc4.Page),
                                                            new NyasmIdentifierExpression (TargetL.RegisterValue + "L"),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            new NyasmIdentifierExpression (SourceOp1.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrv2.Page),
                                                            new NyasmIdentifierExpression (SourceOp1.RegisterValue + "L"),
                                                             CodegenHelper.AsPageExpression(rrv3.Page),
                                                            new NyasmIdentifierExpression (SourceOp2.RegisterValue + "H"),
                                                             CodegenHelper.AsPageExpression(rrv4.Page),
                                                            new NyasmIdentifierExpression (SourceOp2.RegisterValue + "L")
                                                          
                                           }
           );


           

        }
    }
}
