/*
 * Validates every output state of the program. A state's name must not be reserved, its path count
 * must not exceed the number of output pins in the pin mapping, and each output entry validates
 * itself with the service provider.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
	class OutputStateValidator : INy7Validator
	{
		public void Validate(IErrorCollect ec, QCodeProgram prog)
		{
			foreach (var item in prog.OutputStates)
			{
				ValidateState(ec, prog, item.Value as QCodeOutputState);
			}
		}

		void ValidateState(IErrorCollect ec, QCodeProgram prog, QCodeOutputState state)
		{
			if (QCodeReservedNames.Exists(state.Name))
			{
				ec.Add(state.Location, QCodeErrorId.OutputStateNameIsReserved, state.Name);
			}
			// Example: with 4 output pins, a state with 5 paths reports StateSegmentationOverflow
			// with the limit 4.
			if (state.Paths.Count > prog.IOPinMapping.OutputPins.Count())
			{
				ec.Add(state.Location, QCodeErrorId.StateSegmentationOverflow, state.Name, prog.IOPinMapping.OutputPins.Count());
			}
			foreach (var item in state.OutputList)
			{
				item.Validate(ec, prog.Context.ServiceProvider);
			}
		}
	}
}
