/*
 * Base for conditional jump steps that compare two operands. The public Supports accepts only
 * binary compare expressions and defers to a subclass test, and CreateInstance builds a configured
 * copy. CollectInformation registers every config id of both operands with the program config, and
 * Codegen emits the jump. Op1, Op2, TruePath and FBG are settable state that Codegen reads, so
 * they must be filled in before it runs.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional
{
    abstract class AbstractBinaryOperandConditionalCommand : IOperandCommand
    {
        public Operand Op1
        {
            get;
            set;
        }
        public Operand Op2
        {
            get;
            set;
        }
        public string TruePath
        {
            get;
            set;
        }


        public INyasmExpression FBG
        {
            get;set;
        }
        public virtual bool Supports(IExpression ex)
        {
            // Anything that is not an IBinaryCompareExpression, null included, is rejected here,
            // so subclasses only ever see compare expressions.
            if (!(ex is IBinaryCompareExpression))
            {
                return false;
            }
            return Supports(ex as IBinaryCompareExpression);
        }

        protected abstract bool Supports(IBinaryCompareExpression expr);


        public abstract IOperandCommand CreateInstance(IExpression expr);


        public virtual void CollectInformation(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IProgramConfig>();
            var ids = new Operand[] { Op1, Op2 }.SelectMany(o => o.GetConfigId());
            foreach (var id in ids)
            {
                opt.Set(id);
            }
        }
        public virtual void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {

        }


        public abstract INyasmCode Codegen(System.IServiceProvider provider);

    }
}
