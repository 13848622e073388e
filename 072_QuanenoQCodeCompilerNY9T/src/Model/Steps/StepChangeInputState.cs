/*
 * Implements the step that switches the active input state. During reference counting it counts
 * the state's name through the input state service, passing the provider along. Code generation
 * emits one Input_State command carrying the state's numeric id. Validation reports an undefined
 * name or use inside interrupt handling.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepChangeInputState : Step
    {
        public StepChangeInputState()
        {
            Type = StepType.INPUT_STATE;
        }


        #region implementaion methods of IStep

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            provider.GetService<IInputStateService>().AddRefCount(Name, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The id is resolved from Name alone; validate reports undefined names, so this lookup
            // relies on the name having been checked.
            int stateId = provider.GetService<IInputStateService>().GetStateId(Name);
            return new NyasmCommand("Input_State", new INyasmExpression[] { stateId.AsExpression() });
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // do not thing
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The else-if means an undefined state produces only the Q3017 error, never the
            // interrupt error as well.
            if (!provider.GetService<IInputStateService>().Contains(Name))
            {
                ec.Add(Location, QCodeErrorId.Q3017__STEP__INPUT_STATE__CHANGE_USING_NOT_DEFINED_INPUTSTATE, Name);
            }
            else if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Q3074__CAN_NOT_RUN_STEP_IN_INTERRUPT_HANDLING_DURING_NOT_ENABLE_INTERRUPT, "input state");
            }
        }
        #endregion
    }
}
