/*
 * Checks every declared output state in three ways: its name against reserved words, its path
 * count against the number of direct-output pins, and each pin output it drives, which validates
 * itself.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.States;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class OutputStateValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var kvp in prog.OutputStates)
            {
                validateState(ec, prog, kvp.Value);
            }
        }

        private void validateState(IErrorCollect ec, QCodeProgram prog, IQCodeOutputState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.StateNameUsingReserved, new object[]
                {
                    state.Name
                });
            }
            // Example: with three direct-output pins, a state with four paths gets
            // StateUseTooMuchPins naming the state and the number 3.
            if (state.Paths.Count > prog.IOPinMapping.Pins.Where((IOPinMappings.Pin o) => PinUtil.IsDirectOutput(o)).Count<Pin>())
            {
                int directOutputCount = prog.IOPinMapping.Pins.Where((IOPinMappings.Pin o) => PinUtil.IsDirectOutput(o)).Count<Pin>();
                ec.Add(state.Location, QCodeErrorId.StateUseTooMuchPins, new object[]
                {
                    state.Name,
                    directOutputCount
                });
            }
            // Per-output checks run whether or not the earlier errors fired, so one state can
            // report several problems.
            foreach (IPinOutput pinOutput in (state as QCodeOutputState).OutputList)
            {
                pinOutput.Validate(ec, prog.Context.ServiceProvider);
            }
        }
    }
}
