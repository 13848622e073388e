/*
 * Turns an assignment of the form "two Integer32 variables = DataNumber op Integer32" into one
 * Ri_Rj_DATA_DIVISION_Rk command. Supports decides whether an expression has that shape, and
 * CreateInstance copies its four operands into a new object. CollectInformation then gives each
 * operand a configuration id, and Codegen looks up each register's page and emits page/name pairs
 * together with the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivRegToRegReg : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First entry of the left-hand variable list; its page and name are the first pair in the
        /// emitted command.
        /// </summary>
        public Operand TargetH      { get; set; }

        /// <summary>
        /// Last entry of the left-hand variable list; its page and name are the second pair in the
        /// emitted command.
        /// </summary>
        public Operand TargetL      { get; set; }

        public Operand SourceOp1    { get; set; }

        public Operand SourceOp2    { get; set; }

        /// <summary>
        /// CreateInstance never sets this, so it stays false unless a caller sets it before
        /// CollectInformation runs.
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

                    // A list of any other length is rejected, so First and Last below always refer
                    // to two distinct entries.
                    if (lhsmlt.Operands.Count() != 2) return false;
                    if (lhsmlt.Operands.First().Type != SymbolType.Integer32) return false;
                    if (lhsmlt.Operands.Last().Type != SymbolType.Integer32) return false;

                    // Only operand types are checked here, not which operator the binary
                    // expression holds; a right side that is not binary falls through to false.
                    if (rhs is IBinaryOperationExpression)
                    {
                        var rhsbin = rhs as IBinaryOperationExpression;

                        return rhsbin.Lhs.Type == SymbolType.DataNumber && rhsbin.Rhs.Type == SymbolType.Integer32;

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Casts without checks, so call it only with an expression for which Supports returned
        /// true; otherwise as yields null and the property access throws NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsmlt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignDataDivRegToRegReg()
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

            foreach (Operand op in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 })
            {
                // Every operand gets a normal configuration id; when ParentIsInterrupt is true, it
                // also gets an interrupt one.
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

            // The Register objects are used only for their Page. SourceOp1 is a number, so no
            // register is looked up for it.
            Register rrc1 = rr.GetRegisterByName(TargetH.RegisterValue);
            Register rrc2 = rr.GetRegisterByName(TargetL.RegisterValue);

            Register rrv1 = rr.GetRegisterByName(SourceOp2.RegisterValue);

            // Arguments go in this order: target pages and names, then the number, then the
            // divisor register; for targets A, B and source 5 op C, that gives page(A), A,
            // page(B), B, 5, page(C), C.
            return new NyasmCommand("Ri_Rj_DATA_DIVISION_Rk",
                                    new INyasmExpression[]{ CodegenHelper.AsPageExpression(rrc1.Page),
                                                            CodegenHelper.AsExpression(TargetH.RegisterValue),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            CodegenHelper.AsExpression(TargetL.RegisterValue),
                                                            CodegenHelper.AsExpression(SourceOp1.NumberValue),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            CodegenHelper.AsExpression(SourceOp2.RegisterValue),
                                                           }
           );
        }
    }
}
