/*
 * Turns an assignment of the form "two Integer8 variables = Integer8 op DataNumber" into one
 * Xi_Xj_Xk_DIVISION_DATA command. Supports checks the shape of the expression, and CreateInstance
 * copies its operands into a new object. CollectInformation assigns configuration ids, and Codegen
 * splits each 8-bit register operand into a high and a low register. It emits a page/name pair for
 * each half, followed by the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8DivDataToReg8Reg8 : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First variable of the left-hand list; its two halves form the first two page/name pairs.
        /// </summary>
        public Operand TargetH      { get; set; }

        /// <summary>
        /// Last variable of the left-hand list; its two halves form the third and fourth page/name
        /// pairs.
        /// </summary>
        public Operand TargetL      { get; set; }

        public Operand SourceOp1    { get; set; }

        public Operand SourceOp2    { get; set; }


        /// <summary>
        /// CreateInstance leaves this false, so a caller must set it before CollectInformation if
        /// the interrupt ids are needed.
        /// </summary>
        public bool ParentIsInterrupt { get; set; }

        public bool Supports(IExpression expr)
        {
            if(expr is AssignExpression)
            {
                var lhs = (expr as AssignExpression).Lhs;
                var rhs = (expr as AssignExpression).Rhs;

                if (lhs is MultipleVariableExpression)
                {
                    var lhsmlt = lhs as MultipleVariableExpression;

                    // Exactly two targets are required, which keeps First and Last pointing at
                    // different entries.
                    if(lhsmlt.Operands.Count() != 2) return false;
                    if (lhsmlt.Operands.First().Type != SymbolType.Integer8) return false;
                    if (lhsmlt.Operands.Last().Type != SymbolType.Integer8) return false;

                    if(rhs is IBinaryOperationExpression)
                    {
                        var rhsbin = rhs as IBinaryOperationExpression;

                        // The register comes first and the number second, the reverse of the
                        // data-first forms; the operator itself is not checked.
                        return rhsbin.Lhs.Type == SymbolType.Integer8 && rhsbin.Rhs.Type == SymbolType.DataNumber;   

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Relies on Supports having returned true for the same expression, since the as casts
        /// produce null on any other shape.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsmlt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            return new AssignReg8DivDataToReg8Reg8()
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

            // SourceOp2 holds a number, but it still goes through SetConfigId like the register
            // operands.
            foreach(Operand op in new Operand[] {TargetH,TargetL,SourceOp1,SourceOp2})
            {
                TempRegisterHelper.SetConfigId(op,pgcfg);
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
            IOptionService ro   = provider.GetService<IOptionService>();

            // The lookups append a lowercase h or l to the register value and are used only for
            // their pages.
            Register rrc1 = rr.GetRegisterByName(TargetH.RegisterValue + "h");
            Register rrc2 = rr.GetRegisterByName(TargetH.RegisterValue + "l");
            Register rrc3 = rr.GetRegisterByName(TargetL.RegisterValue + "h");
            Register rrc4 = rr.GetRegisterByName(TargetL.RegisterValue + "l");
            Register rrv1 = rr.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register rrv2 = rr.GetRegisterByName(SourceOp1.RegisterValue + "l");


            // Names are emitted with an uppercase H or L even though the lookups used lowercase.
            // For a register value X0, the code looks up X0h and X0l but writes X0H and X0L. Six
            // page/name pairs follow, in TargetH, TargetL, SourceOp1 order with the high half
            // first, and then the number built by NyasmNumberExpression with the arguments 16 and
            // 4.
            return new NyasmCommand("Xi_Xj_Xk_DIVISION_DATA",
                                    new INyasmExpression[]{ CodegenHelper.AsPageExpression(rrc1.Page),
                                                            new NyasmIdentifierExpression(TargetH.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            new NyasmIdentifierExpression(TargetH.RegisterValue + "L"),
                                                            CodegenHelper.AsPageExpression(rrc3.Page),
                                                            new NyasmIdentifierExpression(TargetL.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrc4.Page),
                                                            new NyasmIdentifierExpression(TargetL.RegisterValue + "L"),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            new NyasmIdentifierExpression(SourceOp1.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrv2.Page),
                                                            new NyasmIdentifierExpression(SourceOp1.RegisterValue + "L"),
                                                            new NyasmNumberExpression(SourceOp2.NumberValue,16,4)
                                                           }
           );


            
        }
    }
}
