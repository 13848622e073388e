/*
 * Models a step that switches to a named input state. validate checks the name against the
 * input-state service, calcRefCount registers one use of that state, and codegen emits
 * M_QCI_InputState with the state's numeric id from the element-id service.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepChangeInputState : Step
    {
        public StepChangeInputState()
        {
            this.Type = StepType.INPUT_STATE;
        }

        private string stateName = "";
        public string StateName {
            get { return stateName; }
            set { stateName = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IInputStateService inputStateService = provider.GetService<IInputStateService>();
            // An undefined name returns at once, so the interrupt check is skipped and this step
            // reports at most one of the two errors.
            if (!inputStateService.Contains(stateName))
            {
                ec.Add(this.Location, QCodeErrorId.CHANGEINPUTSTATE_STATE_NOT_DEFINE, new object[] { stateName });
                return;
            }

            if (this.InInterrupt) {
                ec.Add(this.Location, QCodeErrorId.NOTUSE_IN_INTERRUPT, new object[] { "input state" });
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IInputStateService inputStateService = provider.GetService<IInputStateService>();
            // Runs after the base count and adds one reference to the named state, passing the
            // provider along to the service.
            inputStateService.AddRefCount(stateName, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IElementIdService elementIdService = provider.GetService<IElementIdService>();

            int id = elementIdService.GetInputStateId(stateName);
            return new NyasmCommand("M_QCI_InputState", new NyasmNumberExpression(id,16,4));
        }
    }
}
