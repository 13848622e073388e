/*
 * Builds the view model for the IxbeZo I/O state editor from a list of signal names and a list of
 * GPIO pin names, then loads the project's saved output states into it. The signal list holds six
 * fixed states plus interrupt entries, whose form depends on whether the project's Action feature
 * is enabled. Two subclasses choose input or output mode through their constructors.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Data;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Builds the I/O state view model for IxbeZo chips; the input and output variants differ only
    /// in StateType.
    /// </summary>
    class IOStateCommand_IxbeZo : IOStateCommand
    {
        protected override OutputStateViewModel CreateOutputModel()
        {
            // Labels defined in the project's action files.
            var interruptList = ActionFile.GetActionFileLabels(CurrentProject.ActionFiles);

            var states = new List<string>()
            {
                OutputStateType.InputFloating.GetDescription(),
                OutputStateType.InputHigh.GetDescription(),
                OutputStateType.InputLow.GetDescription(),
                OutputStateType.OutputHigh.GetDescription(),
                OutputStateType.OutputLow.GetDescription(),
                OutputStateType.Dynamic.GetDescription()
            };

            // With Action enabled, one Interrupt entry is added if at least one label exists.
            // Otherwise every label is added by name. Labels A and B give seven entries when
            // Action is enabled and eight when it is disabled.
            if (CurrentProject.Action.Enable)
            {
                if (interruptList.Count > 0)
                {
                    states.Add(OutputStateType.Interrupt.GetDescription());
                }
            }
            else
            {
                foreach (var item in interruptList)
                {
                    states.Add(item);
                }
            }

            var portsItems = new List<string>();
            {
                // Only pins currently used as GPIO output or GPIO input are offered.
                var pinList = PinManager.GetPins(IOPinUsedType.GpioOutput, IOPinUsedType.GpioInput);
                foreach (var IoPin in pinList)
                {
                    // Port and Feet are joined with no separator.
                    portsItems.Add($"{IoPin.Port}{IoPin.Feet}");
                }
            }
            var viewModel = new OutputStateViewModel(portsItems)
            {
                DefaultStateName = "Output_",
                SignalArray = states
            };



            // Also passes the Action flag, the same one that chose the signal list above.
            viewModel.SetStates(CurrentProject.OutputStates,CurrentProject.Action.Enable);
            return viewModel;
        }
    }

    class InputStateCommand_IxbeZo : IOStateCommand_IxbeZo
    {
        public InputStateCommand_IxbeZo()
        {
            // The base command reads StateType to tell the input editor from the output editor.
            StateType = IOStateType.InputState;
        }
    }

    class OutputStateCommand_IxbeZo : IOStateCommand_IxbeZo
    {
        public OutputStateCommand_IxbeZo()
        {
            StateType = IOStateType.OutputState;
        }
    }
}
