/*
 * Provides both state-editor view models for the NY9T input and output commands. The input model
 * lists pins used as InSignal or RESERVE and adds a fixed "PowerOn" reserve path. It also receives
 * the project's input states, paths and both background lists. The output model offers only the
 * all-high, all-low and no-change kinds plus action choices, against pins marked None or Touch.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY9TIOStateCommand : IOStateCommand
    {
        protected override InputStateViewModel CreateInputModel()
        {
            List<string> list = new List<string>();
            foreach (IoPin pin in PinManager.GetPins(new IOPinUsedType[]
                { IOPinUsedType.InSignal, IOPinUsedType.RESERVE }))
            {
                list.Add(string.Format("{0}{1}", pin.Port, pin.Feet));
            }
            
            // DefaultStateName and the reserve path are fixed here; States, Pathes and both
            // background lists are taken from CurrentProject.
            InputStateViewModel vm = new InputStateViewModel(list)
            {
                DefaultStateName = "Input_",
                ReservePaths= new List<string> { "PowerOn" },
                States = CurrentProject.InputStates,
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s
            };
            
            return vm;
            
        }

        protected override OutputStateViewModel CreateOutputModel()
        {
            IList<string> AFlabels = Quaneno.QCode.Core.Data.ActionFile.GetActionFileLabels(CurrentProject.ActionFiles);
            List<string> list = new List<string>()
            {
                Quaneno.Util.EnumEx.GetDescription(OutputStateType.AllHigh),
                Quaneno.Util.EnumEx.GetDescription( OutputStateType.AllLow),
                Quaneno.Util.EnumEx.GetDescription( OutputStateType.NoChange)
            };
            // When actions are enabled, the single Action entry appears only if the project has
            // action files. Otherwise the labels are appended one by one, so with no action files
            // the list holds just the three fixed kinds.
            if (CurrentProject.Action.Enable)
            {
                if (AFlabels.Count > 0)
                    list.Add(Util.EnumEx.GetDescription(OutputStateType.Action));
            }
            else
            {
                list.AddRange(AFlabels);
            }

            List<string> RMlist = new List<string>();
            foreach (IoPin pin in PinManager.GetPins(new IOPinUsedType[] { IOPinUsedType.None, IOPinUsedType.Touch }))
            {
                RMlist.Add(string.Format("{0}{1}", pin.Port, pin.Feet));
            }

            OutputStateViewModel vm = new OutputStateViewModel(RMlist)
            {
                DefaultStateName = "Output_",
                SignalArray=list,
            };
            // Called after construction, so SignalArray is already set when the project's output
            // states go in.
            vm.SetStates(CurrentProject.OutputStates, CurrentProject.Action.Enable);
            return vm;
            
        }



    }
}
