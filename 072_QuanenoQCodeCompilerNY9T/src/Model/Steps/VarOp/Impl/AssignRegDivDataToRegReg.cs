/*
 * Recognises an assignment whose left side is a list of exactly two REGISTER operands and whose
 * right side is a binary operation with a REGISTER on the left and a NUMBER on the right, and
 * emits one Ri_Rj_Rk_DIVISION_DATA Nyasm command. Supports runs on a bare instance. CreateInstance
 * builds a new instance holding the four operands, and CollectInformation and Codegen read those
 * properties, so they must run on the instance that CreateInstance returned. Registers are used
 * whole here, without splitting into halves.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegDivDataToRegReg : IOperandCommand
    {
        /// <summary>
        /// First of the two left-hand operands; it is set only by CreateInstance.
        /// </summary>
        public Operand TargetH { get; set; }

        /// <summary>
        /// Last of the two left-hand operands; it is set only by CreateInstance.
        /// </summary>
        public Operand TargetL { get; set; }

        public Operand SourceOp1 { get; set; }

        /// <summary>
        /// Right-hand operand of the binary expression, required to be a NUMBER; Codegen reads only
        /// its NumberValue.
        /// </summary>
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
            // The list must hold exactly two operands, so First and Last refer to different
            // targets.
            if (mve.Operands.Count() != 2)
                return false;

            NY9TOperand tgtH = mve.Operands.First() as NY9TOperand;
            NY9TOperand tgtL = mve.Operands.Last() as NY9TOperand;

            if (tgtH.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            if (tgtL.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            // Only operand types are checked below; the kind of binary operator is not examined.
            if ((src is IBinaryOperationExpression) == false)
                return false;

            IBinaryOperationExpression binary = src as IBinaryOperationExpression;

            NY9TOperand srcLeft = binary.Lhs as NY9TOperand;
            NY9TOperand srcRight = binary.Rhs as NY9TOperand;

            if (srcLeft.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            if (srcRight.NY9TType != NY9TSymbolType.NUMBER)
                return false;

            return true;
        }

        /// <summary>
        /// Precondition: Supports(ex) returned true. Otherwise the as-casts yield null and the
        /// member accesses throw.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var tgt = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression binary = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            return new AssignRegDivDataToRegReg()
            {
                TargetH = tgt.Operands.First(),
                TargetL = tgt.Operands.Last(),
                SourceOp1 = binary.Lhs,
                SourceOp2 = binary.Rhs
            };
        }

        /// <summary>
        /// Flattens the config ids that TempRegisterHelper gives for each of the four operands,
        /// including the number operand, and sets each one in the program configuration.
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
            

            // Each register is looked up by its bare name to get the page that is emitted before
            // it.
            Register regTargetH = registerService.GetRegisterByName(TargetH.RegisterValue);
            Register regTargetL = registerService.GetRegisterByName(TargetL.RegisterValue);
            
            Register regSrcM = registerService.GetRegisterByName(SourceOp1.RegisterValue);

            // Seven arguments: page and name for TargetH, then for TargetL, then for SourceOp1,
            // then the number with no page.
            return new NyasmCommand("Ri_Rj_Rk_DIVISION_DATA", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue),                
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue),
                
                CodegenHelper.AsPageExpression(regSrcM.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue), 

                CodegenHelper.AsExpression(SourceOp2.NumberValue)
            });
        }
    }
}
