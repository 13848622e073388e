/*
 * Base for conditional commands that compare two operands. It accepts only binary compare
 * expressions and leaves the typed check, instance creation and code generation to subclasses.
 * During information collection it records a config id for both operands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    abstract class AbstractBinaryOperandConditionalCommand : IOperandCommand
    {
        public abstract bool NeedPrecharge { get; }
        protected abstract bool Supports(IBinaryCompareExpression expr);
        public abstract IOperandCommand CreateInstance(IExpression expr);
        public abstract INyasmCode Codegen(IServiceProvider provider);

        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }

        public string TruePath { get; set; }
        public string FBG { get; set; }

        /// <summary>
        /// Any expression that is not a binary compare is rejected here; otherwise the decision
        /// passes to the typed abstract overload that subclasses implement.
        /// </summary>
        public virtual bool Supports(IExpression ex)
        {
            if (!(ex is IBinaryCompareExpression))
            {
                return false;
            }

            return this.Supports(ex as IBinaryCompareExpression);
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var programSvc = provider.GetService<IProgramConfig>();

            // Op1 and Op2 are each passed to the temp register helper with the program config, so
            // both should be set before this phase runs.
            foreach (var op in new[] { Op1, Op2 })
            {
                TempRegisterHelper.SetConfigId(op, programSvc);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }
    }
}
