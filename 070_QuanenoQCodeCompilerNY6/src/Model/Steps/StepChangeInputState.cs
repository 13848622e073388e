/*
 * Builds the command that switches to a named input state. validate makes sure the state exists
 * and that the step is not in an interrupt. calcRefCount adds one use to that state. codegen emits
 * M_QCI_InputState with the state's Id.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.States;
using Quaneno.QCode.Compiler.Model;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepChangeInputState : Step
    {
        /// <summary>
        /// Starts as an empty string, not null, so lookups before StateName is set search for "".
        /// </summary>
        private string stateName = "";

        public StepChangeInputState ()
        {
            this.Type = StepType.INPUT_STATE;
        }

        /// <summary>
        /// Name of input state
        /// </summary>
        public string StateName {
            get {
                return stateName;
            }
            set {
                stateName = value;
            }
        }

        public override void collectInformation (IServiceProvider provider)
        {
        }
        public override void validate (IErrorCollect ec, IServiceProvider provider)
        {
            var isSrv = provider.GetService<IInputStateService>();
            // The interrupt check sits in an else branch, so a missing state yields only
            // ER_NO_INPUTSTATE and never both errors.
            if (!isSrv.Exists (stateName)) {
                ec.Add (Location, QCodeErrorId.ER_NO_INPUTSTATE, stateName);
            }else if(InInterrupt){
                ec.Add (Location, QCodeErrorId.ER_INVALID_ACTION_IN_INTERRUPT,"input state");
            }
        }

        public override void calcRefCount (System.IServiceProvider provider)
        {
            base.calcRefCount (provider);
            var isSrv = provider.GetService<IInputStateService>();
            // The cast to QCodeInputState is not checked: a state of another type gives null, and
            // the next call then throws.
            var refCountSetter = isSrv.Get (stateName) as QCodeInputState;
            // This overload takes the provider, unlike the parameterless AddRefCount used by
            // output states.
            refCountSetter.AddRefCount (provider);
        }

        public override INyasmCode codegen (IServiceProvider provider)
        {
            var isSrv = provider.GetService<IInputStateService>();

            var stateInfo = isSrv.Get (stateName);
            // The state's numeric Id, not its name, is what goes into the assembler command.
            return new NyasmCommand ("M_QCI_InputState",
                                     CodegenHelper.AsExpression (stateInfo.Id));
        }
    }
}
