/*
 * Turns an assignment of the form "two Integer32 variables = Integer32 op DataNumber" into one
 * Ri_Rj_Rk_DIVISION_DATA command. Supports checks the shape of the expression, and CreateInstance
 * copies its operands into a new object. CollectInformation gives each operand a configuration id,
 * and Codegen emits three register page/name pairs followed by the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegDivDataToRegReg : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First variable of the left-hand list; its page and name are emitted first.
        /// </summary>
        public Operand TargetH      { get; set; }

        /// <summary>
        /// Last variable of the left-hand list; its page and name are emitted second.
        /// </summary>
        public Operand TargetL      { get; set; }

        public Operand SourceOp1    { get; set; }

        public Operand SourceOp2    { get; set; }


        /// <summary>
        /// Not copied by CreateInstance, so it stays false unless a caller sets it before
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

                    // Only lists of exactly two are accepted, so First and Last name different
                    // targets.
                    if (lhsmlt.Operands.Count() != 2) return false;
                    if (lhsmlt.Operands.First().Type != SymbolType.Integer32) return false;
                    if (lhsmlt.Operands.Last().Type != SymbolType.Integer32) return false;

                    if (rhs is IBinaryOperationExpression)
                    {
                        var rhsbin = rhs as IBinaryOperationExpression;

                        // The register is first and the number second, the reverse of the
                        // data-first form; any binary operator with these operand types matches.
                        return rhsbin.Lhs.Type == SymbolType.Integer32 && rhsbin.Rhs.Type == SymbolType.DataNumber;

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Must only receive an expression for which Supports was true, because the unchecked as
        /// casts give null otherwise.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsmlt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignRegDivDataToRegReg()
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

            // SourceOp2 is a number but is passed to SetConfigId like the registers; interrupt ids
            // are added only when ParentIsInterrupt is true.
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

            // Each lookup is used only for its Page. SourceOp2 is a number, so it needs no lookup.
            Register rrc1 = rr.GetRegisterByName(TargetH.RegisterValue);
            Register rrc2 = rr.GetRegisterByName(TargetL.RegisterValue);

            Register rrv1 = rr.GetRegisterByName(SourceOp1.RegisterValue);

            // Emits page(TargetH), TargetH, page(TargetL), TargetL, page(SourceOp1), SourceOp1,
            // then the number built by NyasmNumberExpression with the arguments 16 and 4.
            return new NyasmCommand("Ri_Rj_Rk_DIVISION_DATA",
                                    new INyasmExpression[]{ CodegenHelper.AsPageExpression(rrc1.Page),
                                                            new NyasmIdentifierExpression(TargetH.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            new NyasmIdentifierExpression(TargetL.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                                                            new NyasmNumberExpression(SourceOp2.NumberValue,16,4)
                                                           }
           );
        }
    }
}
