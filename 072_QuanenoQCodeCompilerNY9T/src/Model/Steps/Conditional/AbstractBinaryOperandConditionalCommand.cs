using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional
{
    /// <summary>
    /// this class implement the semantic jump if x operate y is true.
    /// notice that an operand command may only response one type of operations
    /// so this abstract class just contains a type of generic implementation
    /// </summary>
    abstract class AbstractBinaryOperandConditionalCommand : IOperandCommand
    {
        /// <summary>
        /// op1 is the first operand of the condition expression
        /// </summary>
        public NY9TOperand Op1 { get; set;}

        /// <summary>
        /// op2 is the second operand of the condition expression
        /// </summary>
        public NY9TOperand Op2 { get; set; }

        /// <summary>
        /// true path is the true information during the codegenerate generative.
        /// </summary>
        public string TruePath { get; set; }

        /// <summary>
        /// This value is kept alongside TruePath, but no code in this class reads it.
        /// </summary>
        public string FBG { get; set; }


        /// <summary>
        /// Any expression that is not a binary comparison is rejected here, so the typed overload
        /// never receives anything else.
        /// </summary>
        public virtual bool Supports(IExpression ex)
        {
            if (!(ex is IBinaryCompareExpression)) return false;
            return Supports(ex as IBinaryCompareExpression);
        }
        public IOperandCommand CreateInstance(IExpression ex)
        {
            // This overload casts without checking the type. It relies on Supports having accepted
            // the expression first; otherwise the typed overload receives null.
            return CreateInstance(ex as IBinaryCompareExpression);
        }
        protected abstract bool Supports(IBinaryCompareExpression expr);
        protected abstract IOperandCommand CreateInstance(IBinaryCompareExpression expr);

        abstract public INyasmCode Codegen(IServiceProvider provider);

        /// <summary>
        /// Every config id of both operands is set in the program config, for example ids for temp
        /// registers that the operands use. Both Op1 and Op2 must be assigned before this is
        /// called.
        /// </summary>
        public virtual void CollectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();
            // SelectMany flattens the ids of both operands into one sequence. An operand that
            // yields no ids adds nothing.
            foreach (var cfgStr in new NY9TOperand[] { Op1,Op2}.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pc.Set(cfgStr);
            }
        }
        /// <summary>
        /// this method is currently default implement.
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="provider"></param>
        public virtual void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {

        }
    }
}
