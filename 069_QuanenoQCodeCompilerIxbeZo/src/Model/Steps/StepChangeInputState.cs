/*
 * Switches to a named input state. validate reports an unknown name as UNDEFINED_INPUT_STATE, and
 * codegen emits M_QCI_InputState with that state's numeric id. collectInformation does nothing.
 * codegen uses the looked-up state directly, so it depends on validate having passed.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeInputState : Step , INY4plusStep
    {
        /// <summary>
        /// Starts as an empty string rather than null; an unset name is still checked by validate
        /// and reported as undefined.
        /// </summary>
        string stateName = "";

        public StepChangeInputState()
        {
            this.Type = StepType.INPUT_STATE;
        }

        /// <summary>
        /// Constant true: this step is marked as supported on NY4plus.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public string StateName { get => stateName; set => stateName = value; }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var inputStateService = provider.GetService<IInputStateService>();
            
            // Nothing else is checked, so the early return only ends the method sooner.
            if (!inputStateService.Exists(stateName))
            {
                errors.Add(this.Location, QCodeErrorId.UNDEFINED_INPUT_STATE, stateName);
                return;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var inputStateService = provider.GetService<IInputStateService>();
            var state = inputStateService.Get(stateName);
            // The only argument is the input state's Id.
            return new NyasmCommand("M_QCI_InputState", state.Id.AsExpression());
        }

        #region Helper

        /// <summary>
        /// Lists the jump and call path types where this step may not appear; a new instance is
        /// built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>() {
                    PathType.JMP_OUTSIDE,
                    PathType.JMP_TO,
                    PathType.JMP_BACKWARD,
                    PathType.JMP_FORWARD,
                    PathType.CALL_NON_EMBED,
                    PathType.CALL_FORWARD,
                    PathType.CALL_BACKWARD,
                    PathType.CALL_TO,
                    PathType.CALL_OUTSIDE,
                };
            }
        }
    
        #endregion
    }
}
