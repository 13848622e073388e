using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8DivReg8ToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// The high-order target, taken from the first of the two left-hand operands; it is set
        /// only by CreateInstance.
        /// </summary>
        public Operand TargetH { get; set; }

        public Operand TargetL { get; set; }

        /// <summary>
        /// Left and right operands of the right-hand binary expression, in that order; they are set
        /// only by CreateInstance.
        /// </summary>
        public Operand SourceOp1 { get; set; }

        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if ((expr is AssignExpression) == false)
                return false;

            IExpression tgt = (expr as AssignExpression).Lhs;
            IExpression src = (expr as AssignExpression).Rhs;

            if ((tgt is MultipleVariableExpression) == false)
                return false;

            MultipleVariableExpression mve = (tgt as MultipleVariableExpression);
            // The list must hold exactly two operands, so First and Last below pick distinct
            // entries: First is the high target and Last is the low target.
            if (mve.Operands.Count() != 2)
                return false;

            NY9TOperand tgtH = mve.Operands.First() as NY9TOperand;
            NY9TOperand tgtL = mve.Operands.Last() as NY9TOperand;

            if (tgtH.NY9TType != NY9TSymbolType.REGISTER8)
                return false;

            if (tgtL.NY9TType != NY9TSymbolType.REGISTER8)
                return false;

            // Only the operand types are checked; this method never looks at which binary operator
            // the expression uses.
            if ((src is IBinaryOperationExpression) == false)
                return false;

            IBinaryOperationExpression binary = src as IBinaryOperationExpression;

            NY9TOperand srcLeft = binary.Lhs as NY9TOperand;
            NY9TOperand srcRight = binary.Rhs as NY9TOperand;

            if (srcLeft.NY9TType != NY9TSymbolType.REGISTER8)
                return false;

            if (srcRight.NY9TType != NY9TSymbolType.REGISTER8)
                return false;

            return true;
        }

        /// <summary>
        /// Precondition: Supports(ex) returned true. Otherwise an as-cast yields null and reading
        /// Lhs or Operands throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var tgt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression binary = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            return new AssignReg8DivReg8ToReg8Reg8()
            {
                TargetH = tgt.Operands.First(),
                TargetL = tgt.Operands.Last(),
                SourceOp1 = binary.Lhs,
                SourceOp2 = binary.Rhs
            };
        }

        /// <summary>
        /// Marks in the program configuration every config id that TempRegisterHelper returns for
        /// the four operands. SelectMany flattens the per-operand sequences, so one operand may add
        /// no ids or several.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfig>();
            foreach (var cid in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                programConfig.Set(cid);
        }


        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService registerService = provider.GetService<IRegisterService>();
            IOptionService optionService = provider.GetService<IOptionService>();


            // Lookups use lowercase h and l suffixes, while the emitted names use uppercase H and
            // L. For a RegisterValue of X, the page comes from register Xh and the argument text
            // is XH.
            Register regTargetH = registerService.GetRegisterByName(TargetH.RegisterValue + "h");
            Register regTargetL = registerService.GetRegisterByName(TargetH.RegisterValue + "l");

            // The second target pair comes from TargetL's name, just as the first pair came from
            // TargetH's.
            Register regTargetH2 = registerService.GetRegisterByName(TargetL.RegisterValue + "h");
            Register regTargetL2 = registerService.GetRegisterByName(TargetL.RegisterValue + "l");


            // The two halves of SourceOp1 give regSrcL and regSrcR; the two halves of SourceOp2
            // give regSrcR2 and regSrcR3.
            Register regSrcL = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register regSrcR = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            Register regSrcR2 = registerService.GetRegisterByName(SourceOp2.RegisterValue + "h");
            Register regSrcR3 = registerService.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // Sixteen arguments, each a page followed by a name, in this order: TargetH high,
            // TargetH low, TargetL high, TargetL low, SourceOp1 high, SourceOp1 low, SourceOp2
            // high, SourceOp2 low. The array is passed as written, so this order is the operand
            // order of the emitted command.
            return new NyasmCommand("Xi_Xj_Xk_DIVISION_Xl", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue +"L"),                
                
                CodegenHelper.AsPageExpression(regTargetH2.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue +"H"),                
                CodegenHelper.AsPageExpression(regTargetL2.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue +"L"),
                
                CodegenHelper.AsPageExpression(regSrcL.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regSrcR.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(regSrcR2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regSrcR3.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")
                
            });
        }
    }
}
