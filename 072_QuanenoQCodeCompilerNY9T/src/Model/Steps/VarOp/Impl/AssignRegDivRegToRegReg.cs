/*
 * Recognises an assignment whose left side is a list of exactly two REGISTER operands and whose
 * right side is a binary operation on two REGISTER operands, and emits one Ri_Rj_Rk_DIVISION_Rl
 * Nyasm command. Supports checks the shape on a bare instance. CreateInstance returns a new
 * instance carrying the operands, and CollectInformation and Codegen read those properties, so
 * they must be called on that returned instance. Every register is used whole, each emitted as a
 * page followed by a name.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegDivRegToRegReg : IOperandCommand
    {
        /// <summary>
        /// Second (last) of the two left-hand operands; First is TargetH. Both are set only by
        /// CreateInstance.
        /// </summary>
        public Operand TargetH { get; set; }

        public Operand TargetL { get; set; }

        /// <summary>
        /// Left and right operands of the binary expression, in that order; both are set only by
        /// CreateInstance.
        /// </summary>
        public Operand SourceOp1 { get; set; }

        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if ((expr is AssignExpression) == false)
                return false;

            IExpression tgt = (expr as AssignExpression).Lhs;
            IExpression src = (expr as AssignExpression).Rhs;

            // A failed as-cast gives null, which rejects any left side that is not a variable
            // list.
            var mveTarget = tgt as MultipleVariableExpression;
            if (mveTarget == null)
                return false;

            // The list must hold exactly two operands, so First and Last below are different
            // targets.
            if (mveTarget.Operands.Count() != 2)
                return false;

            NY9TOperand tgtH = mveTarget.Operands.First() as NY9TOperand;
            NY9TOperand tgtL = mveTarget.Operands.Last() as NY9TOperand;

            if (tgtH.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            if (tgtL.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            // Only operand types are checked after this; the kind of binary operator is never
            // inspected.
            var binary = src as IBinaryOperationExpression;
            if (binary == null)
                return false;
            
            NY9TOperand srcLeft = binary.Lhs as NY9TOperand;
            NY9TOperand srcRight = binary.Rhs as NY9TOperand;

            if (srcLeft.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            if (srcRight.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            return true;
        }

        /// <summary>
        /// Precondition: Supports(ex) returned true. Otherwise the as-casts yield null and reading
        /// Lhs or Operands throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var tgt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression binary = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            return new AssignRegDivRegToRegReg()
            {
                TargetH = tgt.Operands.First(),
                TargetL = tgt.Operands.Last(),
                SourceOp1 = binary.Lhs,
                SourceOp2 = binary.Rhs
            };
        }

        /// <summary>
        /// Every config id that TempRegisterHelper reports for the four operands is set in the
        /// program configuration; SelectMany lets each operand add zero or more ids.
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
            

            Register regTargetH = registerService.GetRegisterByName(TargetH.RegisterValue);
            Register regTargetL = registerService.GetRegisterByName(TargetL.RegisterValue);
            
            // regSrcH and regSrcL are the two source registers, SourceOp1 and SourceOp2, not two
            // halves of one register.
            Register regSrcH = registerService.GetRegisterByName(SourceOp1.RegisterValue);
            Register regSrcL = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            // Eight arguments: page and name for TargetH, TargetL, SourceOp1 and SourceOp2, in
            // that order.
            return new NyasmCommand("Ri_Rj_Rk_DIVISION_Rl", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue),
                
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue),

                CodegenHelper.AsPageExpression(regSrcH.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),

                CodegenHelper.AsPageExpression(regSrcL.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue) 
            });
        }
    }
}
