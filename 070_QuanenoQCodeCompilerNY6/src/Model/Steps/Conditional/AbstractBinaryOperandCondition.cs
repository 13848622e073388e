using System;
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional
{
    /// <summary>
    /// Command that generates code for a condition expression that has two operands.
    /// </summary>
    abstract class AbstractBinaryOperandCondition : IOperandCommand
    {
        #region Members
        /// <summary>
        /// Gets or Sets the first operand.
        /// </summary>
        public Operand Op1 { get; set; }
        /// <summary>
        /// Gets or Sets the second operand.
        /// </summary>
        public Operand Op2 { get; set; }
        /// <summary>
        /// Gets or Sets the address of the first container byte of the firmware group.
        /// </summary>
        public INyasmExpression FBG { get; set; }
        /// <summary>
        /// Gets or Sets the path executed when the expression evaluates True.
        /// </summary>
        public String TruePath { get; set; }
        #endregion

        #region IOperandCommand members
        /// <summary>
        /// Checks if the command supports given expression.
        /// </summary>
        /// <param name="expr">Expression instance.</param>
        /// <returns>True if supports, otherwise false.</returns>
        public bool Supports(IExpression expr)
        {
            // Non-comparison expressions are rejected here, so subclasses only ever see an
            // IBinaryCompareExpression.
            if (!(expr is IBinaryCompareExpression))
                return false;

            return this.Supports(expr as IBinaryCompareExpression);
        }

        /// <summary>
        /// Creates a new instance of the command initialized by given expression.
        /// </summary>
        /// <param name="expr">Expression to initialize the command.</param>
        /// <returns>The created instance of the command.</returns>
        public IOperandCommand CreateInstance(IExpression expr)
        {
            // The expression is not checked again here; callers are expected to call Supports
            // first, or the subclass receives null.
            return CreateInstance(expr as IBinaryCompareExpression);
        }

        /// <summary>
        /// Collects information from exprssion.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        public void CollectInformation(IServiceProvider provider)
        {
            // The configuration ids for both operands are registered, so any temporary registers
            // that the comparison uses are enabled in the program configuration.
            IProgramConfigService programConfigService = provider.GetService<IProgramConfigService>();
            // This reads Op1 and Op2, so it has to run on an instance returned by CreateInstance,
            // after the operands are set.
            foreach (ConfigId id in new Operand[] { Op1, Op2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                programConfigService.Set(id);
        }

        /// <summary>
        /// Validates if the usage of this operation: target op type is correct.
        /// </summary>
        /// <param name="ec">Error constainer.</param>
        /// <param name="provider">ServiceProvider.</param>
        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Checks if the command supports given conditional expression.
        /// </summary>
        /// <param name="expr">Expression instance.</param>
        /// <returns>True if supports, otherwise false.</returns>
        protected abstract bool Supports(IBinaryCompareExpression expr);

        /// <summary>
        /// Creates a new instance of the command initialized by given expression.
        /// </summary>
        /// <param name="expr">Expression to initialize the command.</param>
        /// <returns>The created instance of the command.</returns>
        protected abstract IOperandCommand CreateInstance(IBinaryCompareExpression expr);

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public abstract INyasmCode Codegen(IServiceProvider provider);
        #endregion
    }
}
