/*
 * Builds the output-state editor's view model for its input and output subclasses, and overrides
 * only CreateOutputModel. The model gets two lists from the current project: the signal names a
 * state may pick (the fixed output kinds, then either the Action entry or the action-file labels)
 * and the names of pins used as None or Touch. The project's saved output states are then loaded
 * into it.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5IOStateCommand : IOStateCommand
    {
        protected override OutputStateViewModel CreateOutputModel()
        {
            IList<string> AFlabels = Quaneno.QCode.Core.Data.ActionFile.GetActionFileLabels(CurrentProject.ActionFiles);
            List<string> list = new List<string>() { Quaneno.Util.EnumEx.GetDescription(OutputStateType.AllHigh),
                    Quaneno.Util.EnumEx.GetDescription( OutputStateType.AllLow), 
                    Quaneno.Util.EnumEx.GetDescription(OutputStateType.NoChange), 
                    Quaneno.Util.EnumEx.GetDescription( OutputStateType.Program), 
                    Quaneno.Util.EnumEx.GetDescription(OutputStateType.PWM) };
            // With actions enabled, one Action entry covers all action files and is offered only
            // if at least one exists. Otherwise each action-file label is listed as its own
            // choice.
            if (CurrentProject.Action.Enable)
            {
                if (AFlabels.Count > 0)
                    list.Add(Util.EnumEx.GetDescription(OutputStateType.Action));
            }
            else
            {
                foreach (string fs in AFlabels)
                    list.Add(fs);
            }

            List<string> RMlist = new List<string>();
            foreach (IoPin pin in PinManager.GetPins(new IOPinUsedType[] { IOPinUsedType.None, IOPinUsedType.Touch }))
            {
                RMlist.Add(string.Format("{0}{1}", pin.Port, pin.Feet));
            }

            OutputStateViewModel vm = new OutputStateViewModel(RMlist)
            {
                 SignalArray=list,
                 DefaultStateName="Output_"
        };
            vm.SetStates(CurrentProject.OutputStates,CurrentProject.Action.Enable);

            return vm;

        }
    }
}
