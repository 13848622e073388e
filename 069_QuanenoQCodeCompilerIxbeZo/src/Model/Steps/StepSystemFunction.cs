/*
 * Base types for system function steps. StepSystemFunction tags a step as SYS_FUNC, and
 * StepSystemFunctionPlayBase adds play range fields that start at -1.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    abstract class StepSystemFunction : Step
    {
        public StepSystemFunction()
        {
            this.Type = StepType.SYS_FUNC;
        }

    }

    abstract class StepSystemFunctionPlayBase : StepSystemFunction
    {
        public int PlayStart = -1;
        public int PlayEnd = -1;
        public int PlayIndexStarEndOpen;
        public StepSystemFunctionPlayBase() : base()
        {
        }

        public override void calcRefCount(System.IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }

        /// <summary>
        /// Left empty, so play steps add no configuration or operand lookups at this stage;
        /// validate below is empty as well.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
        }

        public override void validate(System.IServiceProvider provider)
        {
        }
    }
}
