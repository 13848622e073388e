/*
 * Supplies the output-state view model for commands derived from NY7IOStateCommand. It pairs the
 * selectable signal names with the names of pins marked None or Touch, then loads the project's
 * saved output states into the model.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Shared base for the VALRATRA commands; the same as NY5 except that PWM is not among the fixed
    /// output kinds.
    /// </summary>
    class NY7IOStateCommand : IOStateCommand
    {
        protected override OutputStateViewModel CreateOutputModel()
        {
            IList<string> AFlabels = Quaneno.QCode.Core.Data.ActionFile.GetActionFileLabels(CurrentProject.ActionFiles);
            // The fixed kinds come first, and any action entries are appended after them.
            List<string> list = new List<string>() { Quaneno.Util.EnumEx.GetDescription(OutputStateType.AllHigh),
                    Quaneno.Util.EnumEx.GetDescription( OutputStateType.AllLow), 
                    Quaneno.Util.EnumEx.GetDescription(OutputStateType.NoChange)
                    , Quaneno.Util.EnumEx.GetDescription( OutputStateType.Program)};
            if (CurrentProject.Action.Enable)
            {
                if (AFlabels.Count > 0)
                    list.Add(Util.EnumEx.GetDescription(OutputStateType.Action));
            }
            else
            {
                // With actions disabled, every action-file label becomes its own choice; with no
                // action files, only the four fixed kinds remain.
                list.AddRange(AFlabels);
            }

            List<string> RMlist = new List<string>();
            // Each pin name is the port's text followed directly by its feet number, with no
            // separator.
            foreach (IoPin pin in PinManager.GetPins(new IOPinUsedType[] { IOPinUsedType.None, IOPinUsedType.Touch }))
            {
                RMlist.Add(string.Format("{0}{1}", pin.Port, pin.Feet));
            }

            OutputStateViewModel vm = new OutputStateViewModel(RMlist)
            {
                DefaultStateName = "Output_",
                SignalArray=list
        };
            // Runs after the object initializer, so DefaultStateName and SignalArray are already
            // set when the saved states are loaded.
            vm.SetStates(CurrentProject.OutputStates, CurrentProject.Action.Enable);
            return vm;
            
        }
    }
}
